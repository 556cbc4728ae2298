/*
 * Shows the tournament bracket until ElapsedTime passes MaxDuration, then opens a new
 * PreMatchScene; a click leaves earlier. The constructor reads the shared ButtonSoccerController's
 * GameStageEnum and draws every round up to that stage by calling the Set* methods in round order.
 * Each Set* method walks one of the controller's country lists, works out a 60x60 button position
 * from the entry's index, and hands a button sprite and a label sprite to SetCountryinfo.
 * SetCountryinfo picks the country's images and adds both sprites to Sprites. Each Set* method
 * also moves GameStageEnum on by one round, so building this scene advances the shared stage.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;
using System.Collections.Generic;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
	public class TournamentScene : Scene
	{
		/// <summary>
		/// First-round x positions. SetFinal8Sprites picks only index 0 (x 40) for the first eight
		/// countries and index 7 (x 1182) for any later ones.
		/// </summary>
		private const int COLUMN_1 = 40;
		private const int COLUMN_2 = 40;
		private const int COLUMN_3 = 40;
		private const int COLUMN_4 = 40;
		private const int COLUMN_5 = 40;
		private const int COLUMN_6 = 40;
		private const int COLUMN_7 = 40;
		private const int COLUMN_8 = 1182;
		/// <summary>
		/// Y positions of the eight first-round rows, top to bottom. SetFinal8Sprites indexes Rows
		/// with a counter that stays within 0 to 7.
		/// </summary>
		private const int ROW_1 = 103;
		private const int ROW_2 = 170;
		private const int ROW_3 = 273;
		private const int ROW_4 = 340;
		private const int ROW_5 = 440;
		private const int ROW_6 = 510;
		private const int ROW_7 = 608;
		private const int ROW_8 = 676;
		/// <summary>
		/// SetFinal8Sprites resets both of these for every entry, so the label y offset stays 0 and
		/// right-hand labels sit at x 1040.
		/// </summary>
		private int correctTextPositionHeight = 0;
		private int textPositionX = 0;
        
		List<int> Columns;
		List<int> Rows;

		public TournamentScene()
			: base()
		{
			// Both lists must be filled before the stage branch below, because SetFinal8Sprites
			// indexes them.
			Columns = new List<int> { COLUMN_1, COLUMN_2, COLUMN_3, COLUMN_4, COLUMN_5, COLUMN_6, COLUMN_7, COLUMN_8 };
			Rows = new List<int> { ROW_1, ROW_2, ROW_3, ROW_4, ROW_5, ROW_6, ROW_7, ROW_8 };
			IsAppBarEnabled = true;
            
			// Create the background
			Background = "03-002-02-004";
            
			// Update compares this limit with ElapsedTime.
			MaxDuration = 10.0;
			// Draws every round up to the stored stage, earliest first: Final8 draws only the
			// first round, and Final draws all four. Each Set* call advances GameStageEnum, but
			// the else-if chain has already chosen its branch, so only the value on entry counts.
			// Any other stage draws no bracket. The cast assumes Controller's instance is a
			// ButtonSoccerController.
			if ((ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum == ButtonSoccerController.GameStage.Final8)
				SetFinal8Sprites();
			else if ((ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum == ButtonSoccerController.GameStage.QuarterFinal)
			{
				SetFinal8Sprites();
				SetQuarterFinal();
			}
			else if ((ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum == ButtonSoccerController.GameStage.SemiFinal)
			{
				SetFinal8Sprites();
				SetQuarterFinal();
				SetSemiFinal();
			}
			else if ((ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum == ButtonSoccerController.GameStage.Final)
			{
				SetFinal8Sprites();
				SetQuarterFinal();
				SetSemiFinal();
				SetFinal();
			}
			// Overwrites the global GameConstants.ShareText.
			GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";
		}

		/// <summary>
		/// Places one 60x60 button and one 140x52 label per Final8 entry, in two columns of up to
		/// eight. Entries one to eight go on the left, with the button at x 40 and the label at x
		/// 90. From the ninth entry on they go on the right, with the button at x 1182 and the
		/// label at x 1040. Example: the ninth country has currentColumn 8 and currentRow 8, so it
		/// gets column index 7 and row 0, with the button at (1182, 103) and the label at (1040,
		/// 103).
		/// </summary>
		private void SetFinal8Sprites()
		{
			int currentColumn = 0;
			int currentRow = 0;
			int columnIndex = 0;
			foreach (var country in (ButtonSoccerController.Instance as ButtonSoccerController).Final8)
			{
				var sprite = new Sprite("", this);
				// Empties whatever resource list the constructor left, so the country resource
				// added in SetCountryinfo is the only one.
				sprite.Resources.Clear(); 
				var textSprite = new Sprite("", this); 
				textSprite.Resources.Clear(); 
				sprite.Width = 60; 
				sprite.Height = 60; 
				if (currentColumn > 7)
				{ 
					// The row counter only wraps here: the left side uses rows 0 to 7, and the
					// ninth entry restarts at row 0 on the right.
					columnIndex = 7; if (currentRow == 8) { currentRow = 0; } 
				} 
				else
				{ 
					columnIndex = 0; 
				}
				correctTextPositionHeight = 0; 
				textSprite.Width = 140; 
				textSprite.Height = 52; 
				textPositionX = 1040; 
				if (columnIndex == 0) { 
					textSprite.CurrentPosition = new Vector2D(90, Rows[currentRow] + correctTextPositionHeight, 2); 
				} 
				else { if (columnIndex == 7) { textSprite.CurrentPosition = new Vector2D(textPositionX, Rows[currentRow] + correctTextPositionHeight, 2); } }
				sprite.CurrentPosition = new Vector2D(Columns[columnIndex], Rows[currentRow], 2);
				currentColumn++; 
				currentRow++;
				// Unlike the later rounds, the stage is set to QuarterFinal inside the loop, once
				// per entry, so an empty Final8 list leaves GameStageEnum unchanged.
				SetCountryinfo(country, sprite, textSprite);
				(ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum = ButtonSoccerController.GameStage.QuarterFinal;
			}
		}

		/// <summary>
		/// Places up to eight quarter-final buttons. Entries 0 to 3 are centred on x 370 and
		/// entries 4 to 7 on x 912. The index mod 4 picks the centre y: 170 (ROW_2), 335, 505 or
		/// 670. Subtracting half the 60-pixel size turns the centre into the top-left corner, so
		/// index 5 lands at (882, 305). A ninth entry matches no row branch and keeps the previous
		/// top. After the loop, even for an empty list, the stage becomes SemiFinal.
		/// </summary>
		private void SetQuarterFinal()
		{
			int currentColumn = 0;
			int top = 0;
			int left = 0;
			foreach (var country in (ButtonSoccerController.Instance as ButtonSoccerController).QuarterFinal)
			{
				var sprite = new Sprite("", this);
				sprite.Resources.Clear();
				var textSprite = new Sprite("", this);
				textSprite.Resources.Clear();
				sprite.Width = 60; sprite.Height = 60;
				textSprite.Width = 135; textSprite.Height = 55;
				if (currentColumn < 4) { left = (370 - (int)sprite.Width / 2); } else { left = (912 - (int)sprite.Width / 2); }
				if (currentColumn == 0 || currentColumn == 4) { top = ROW_2 - (int)sprite.Height / 2; }
				else if (currentColumn == 1 || currentColumn == 5) { top = 335 - (int)sprite.Height / 2; }
				else if (currentColumn == 2 || currentColumn == 6) { top = 505 - (int)sprite.Height / 2; }
				else if (currentColumn == 3 || currentColumn == 7) { top = 670 - (int)sprite.Height / 2; }
                // Labels for this round and the later ones are set at (-200, 0) instead of beside
                // the button, but they still get a resource and are added to Sprites.
                textSprite.CurrentPosition = new Vector2D( -200,0);
				sprite.CurrentPosition = new Vector2D(left, top, 5);
				currentColumn++;
				// The stage name in the sprite names keeps them distinct from the same country's
				// first-round sprites.
				SetCountryinfo(country, sprite, textSprite, "QuarterFinal");
			}
			(ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum = ButtonSoccerController.GameStage.SemiFinal;
		}

		/// <summary>
		/// Uses the same scheme for four semi-final slots. Entries 0 and 1 are centred on x 484 and
		/// entries 2 and 3 on x 787. Even indexes go at centre y 250 and odd ones at 583, so index
		/// 3 lands at (757, 553). After the loop the stage becomes Final.
		/// </summary>
		private void SetSemiFinal()
		{
			int currentColumn = 0;
			int top = 0;
			int left = 0;
			foreach (var country in (ButtonSoccerController.Instance as ButtonSoccerController).SemiFinal)
			{
				var sprite = new Sprite("", this);
				sprite.Resources.Clear();
				var textSprite = new Sprite("", this);
				textSprite.Resources.Clear();
				sprite.Width = 60; sprite.Height = 60;
				textSprite.Width = 135; textSprite.Height = 55;
				if (currentColumn < 2) { left = 484 - (int)sprite.Width / 2; } else { left = 787 - (int)sprite.Width / 2; }
				if (currentColumn == 0 || currentColumn == 2) { top = 250 - (int)sprite.Height / 2; }
				else if (currentColumn == 1 || currentColumn == 3) { top = 583 - (int)sprite.Height / 2; }
                textSprite.CurrentPosition = new Vector2D( -200,0);
				sprite.CurrentPosition = new Vector2D(left, top, 5);
				currentColumn++;
				SetCountryinfo(country, sprite, textSprite, "SemiFinal");
			}
			(ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum = ButtonSoccerController.GameStage.Final;
		}

		/// <summary>
		/// Puts the first finalist centred on x 484 and any later entry on x 787, all at centre y
		/// 417, so the first lands at (454, 387). Afterwards the stage is GameOver, which the
		/// constructor's chain has no branch for.
		/// </summary>
		private void SetFinal()
		{
			int currentColumn = 0;
			int top = 0;
			int left = 0;
			foreach (var country in (ButtonSoccerController.Instance as ButtonSoccerController).Final)
			{
				var sprite = new Sprite("", this);
				sprite.Resources.Clear(); 
				var textSprite = new Sprite("", this); 
				textSprite.Resources.Clear();
				sprite.Width = 60; sprite.Height = 60; 
				textSprite.Width = 135; textSprite.Height = 55;
				if (currentColumn < 1) { left = 484 - (int)sprite.Width / 2; } else { left = 787 - (int)sprite.Width / 2; }
				top = 417 - (int)sprite.Height / 2; 
                textSprite.CurrentPosition = new Vector2D( -200,0);
				sprite.CurrentPosition = new Vector2D(left, top, 5);
				currentColumn++;
				SetCountryinfo(country, sprite, textSprite, "Final");
			}
           (ButtonSoccerController.Instance as ButtonSoccerController).GameStageEnum = ButtonSoccerController.GameStage.GameOver;
		}
        
		/// <summary>
		/// Gives the button sprite the country's ButtonOnGame resource and the label sprite its
		/// Text resource, then adds both to Sprites, button first. Each name is the resource key
		/// plus "1" plus the stage, so a first-round Brazil button is named
		/// Countries.Brazil.ButtonOnGame followed by "1final8". A country with no case gets no name
		/// or resource here but is still added. Adding a country therefore needs a new case, or it
		/// is drawn without an image.
		/// </summary>
		private void SetCountryinfo(ButtonSoccerConstants.Countries country, Sprite countrySprite, Sprite textSprite, string stage = "final8")
		{
			switch (country)
			{
				case ButtonSoccerConstants.Countries.Brazil:
					countrySprite.Name = Countries.Brazil.ButtonOnGame+ "1" + stage;
					countrySprite.Resources.Add(Countries.Brazil.ButtonOnGame);
					textSprite.Resources.Add(Countries.Brazil.Text);
					countrySprite.CurrentResource = Countries.Brazil.ButtonOnGame;
					textSprite.Name =Countries.Brazil.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Brazil.Text; break;
				case ButtonSoccerConstants.Countries.Argentina:
					countrySprite.Name = Countries.Argentina.ButtonOnGame+ "1" + stage;
					countrySprite.Resources.Add(Countries.Argentina.ButtonOnGame);
					textSprite.Resources.Add(Countries.Argentina.Text);
					countrySprite.CurrentResource = Countries.Argentina.ButtonOnGame;
					textSprite.Name = Countries.Argentina.Text + "1" + stage;
					textSprite.CurrentResource = Countries.Argentina.Text; break;
				case ButtonSoccerConstants.Countries.USA:
					countrySprite.Name = Countries.USA.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.USA.ButtonOnGame); 
					textSprite.Resources.Add(Countries.USA.Text); 
					countrySprite.CurrentResource = Countries.USA.ButtonOnGame; 
					textSprite.Name = Countries.USA.Text + "1" + stage;
					textSprite.CurrentResource = Countries.USA.Text; break;
				case ButtonSoccerConstants.Countries.Italy:
					countrySprite.Name = Countries.Italy.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Italy.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Italy.Text); 
					countrySprite.CurrentResource = Countries.Italy.ButtonOnGame; 
					textSprite.Name = Countries.Italy.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Italy.Text; break;
				case ButtonSoccerConstants.Countries.France:
					countrySprite.Name = Countries.France.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.France.ButtonOnGame); 
					textSprite.Resources.Add(Countries.France.Text); 
					countrySprite.CurrentResource = Countries.France.ButtonOnGame; 
					textSprite.Name = Countries.France.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.France.Text; break;
				case ButtonSoccerConstants.Countries.Spain:
					countrySprite.Name = Countries.Spain.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Spain.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Spain.Text); 
					countrySprite.CurrentResource = Countries.Spain.ButtonOnGame; 
					textSprite.Name = Countries.Spain.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Spain.Text; break;
				case ButtonSoccerConstants.Countries.Mexico:
					countrySprite.Name = Countries.Mexico.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Mexico.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Mexico.Text); 
					countrySprite.CurrentResource = Countries.Mexico.ButtonOnGame;
					textSprite.Name = Countries.Mexico.Text + "1" + stage;
					textSprite.CurrentResource = Countries.Mexico.Text; break;
				case ButtonSoccerConstants.Countries.Japain:
					countrySprite.Name = Countries.Japain.ButtonOnGame + "1" + stage; 
					countrySprite.Resources.Add(Countries.Japain.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Japain.Text); 
					countrySprite.CurrentResource = Countries.Japain.ButtonOnGame; 
					textSprite.Name = Countries.Japain.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Japain.Text; break;
				case ButtonSoccerConstants.Countries.Germany:
					countrySprite.Name = Countries.Germany.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Germany.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Germany.Text); 
					countrySprite.CurrentResource = Countries.Germany.ButtonOnGame; 
					textSprite.Name = Countries.Germany.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Germany.Text; break;
				case ButtonSoccerConstants.Countries.England:
					countrySprite.Name = Countries.England.ButtonOnGame + "1" + stage; 
					countrySprite.Resources.Add(Countries.England.ButtonOnGame); 
					textSprite.Resources.Add(Countries.England.Text); 
					countrySprite.CurrentResource = Countries.England.ButtonOnGame; 
					textSprite.Name = Countries.England.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.England.Text; break;
				case ButtonSoccerConstants.Countries.Portugal:
					countrySprite.Name = Countries.Portugal.ButtonOnGame+ "1" + stage;
					countrySprite.Resources.Add(Countries.Portugal.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Portugal.Text); 
					countrySprite.CurrentResource = Countries.Portugal.ButtonOnGame; 
					textSprite.Name = Countries.Portugal.Text + "1" + stage;
					textSprite.CurrentResource = Countries.Portugal.Text; break;
				case ButtonSoccerConstants.Countries.Netherlands:
					countrySprite.Name = Countries.Netherlands.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Netherlands.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Netherlands.Text); 
					countrySprite.CurrentResource = Countries.Netherlands.ButtonOnGame; 
					textSprite.Name = Countries.Netherlands.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Netherlands.Text; break;
				case ButtonSoccerConstants.Countries.Nigeria:
					countrySprite.Name = Countries.Nigeria.ButtonOnGame + "1" + stage;
					countrySprite.Resources.Add(Countries.Nigeria.ButtonOnGame);
					textSprite.Resources.Add(Countries.Nigeria.Text);
					countrySprite.CurrentResource = Countries.Nigeria.ButtonOnGame; 
					textSprite.Name = Countries.Nigeria.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Nigeria.Text; break;
				case ButtonSoccerConstants.Countries.Cameroon:
					countrySprite.Name = Countries.Cameroon.ButtonOnGame + "1" + stage; 
					countrySprite.Resources.Add(Countries.Cameroon.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Cameroon.Text); 
					countrySprite.CurrentResource = Countries.Cameroon.ButtonOnGame; 
					textSprite.Name = Countries.Cameroon.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Cameroon.Text; break;
				case ButtonSoccerConstants.Countries.Russia:
					countrySprite.Name = Countries.Russia.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Russia.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Russia.Text); 
					countrySprite.CurrentResource = Countries.Russia.ButtonOnGame; 
					textSprite.Name = Countries.Russia.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Russia.Text; break;
				case ButtonSoccerConstants.Countries.Uruguay:
					countrySprite.Name = Countries.Uruguay.ButtonOnGame+ "1" + stage; 
					countrySprite.Resources.Add(Countries.Uruguay.ButtonOnGame); 
					textSprite.Resources.Add(Countries.Uruguay.Text); 
					countrySprite.CurrentResource = Countries.Uruguay.ButtonOnGame; 
					textSprite.Name = Countries.Uruguay.Text + "1" + stage; 
					textSprite.CurrentResource = Countries.Uruguay.Text; break;
			}
			Sprites.Add(countrySprite); 
			Sprites.Add(textSprite);
		}
        
		/// <summary>
		/// After base.Update, the scene switches to a new PreMatchScene once ElapsedTime exceeds
		/// MaxDuration.
		/// </summary>
		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);
            
			if (this.ElapsedTime > MaxDuration)
			{
				Controller.Instance.ChangeScene(new PreMatchScene());
			}
		}
        
		public void LeftMove(double elapsed)
		{
		}

		public void RightMove(double elapsed)
		{
		}

		/// <summary>
		/// Any click, wherever it lands, skips the wait and opens PreMatchScene after the base
		/// handler runs.
		/// </summary>
		public override void WarnElementsOfClick(Vector2D position)
		{
			base.WarnElementsOfClick(position);

			Controller.Instance.ChangeScene(new PreMatchScene());
		}

		/// <summary>
		/// Release and drag only forward to the base handlers and do not change scenes.
		/// </summary>
		public override void WarnElementsOfRelease(Vector2D position)
		{
			base.WarnElementsOfRelease(position);
		}

		public override void WarnElementsOfDrag(Vector2D position)
		{
			base.WarnElementsOfDrag(position);
		}
	}
}
