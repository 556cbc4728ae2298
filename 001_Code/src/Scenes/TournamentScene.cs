/*
 * Shows the tournament bracket for a limited time and moves the shared tournament stage forward.
 * The constructor reads GameStageEnum from the ButtonSoccerController singleton and redraws every
 * round reached so far: quarter-finals first, then semi-finals, then the final. Each round method
 * lays out only its own slots. For each country it positions a flag sprite and a name sprite, then
 * hands them to SetCountryinfo, which gives them resources and names and adds them to Sprites.
 * Each round method then moves GameStageEnum one step on, so building the scene once advances the
 * stage by one. After MaxDuration or any click the scene goes to PreMatchScene, while the back
 * button clears Players and returns to MainScene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.ButtonSoccer.Logic.Countries;
using Taiti = Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti;
using System;
using System.Collections.Generic;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class TournamentScene : Scene
    {
        private const int COLUMN_1 = 40;
        private const int COLUMN_2 = 40;
        private const int COLUMN_3 = 40;
        private const int COLUMN_4 = 40;
        private const int COLUMN_5 = 40;
        private const int COLUMN_6 = 40;
        private const int COLUMN_7 = 40;
        private const int COLUMN_8 = 1182;

        private const int ROW_1 = 103;
        private const int ROW_2 = 170;
        private const int ROW_3 = 273;
        private const int ROW_4 = 340;
        private const int ROW_5 = 440;
        private const int ROW_6 = 510;
        private const int ROW_7 = 608;
        private const int ROW_8 = 676;

        private Direction _direction;
        private int correctTextPositionHeight;
        private int textPositionX;

        List<int> Columns = new List<int>() { COLUMN_1, COLUMN_2, COLUMN_3, COLUMN_4, COLUMN_5, COLUMN_6, COLUMN_7, COLUMN_8 };
        List<int> Rows = new List<int>() { ROW_1, ROW_2, ROW_3, ROW_4, ROW_5, ROW_6, ROW_7, ROW_8 };

        /// <summary>
        /// Only QuarterFinal, SemiFinal and Final draw anything; any other stage value leaves the
        /// bracket empty. Example: entering at SemiFinal, SetQuarterFinal sets the stage to
        /// SemiFinal and SetSemiFinal then sets it to Final, so the next build of this scene draws
        /// all three rounds.
        /// </summary>
        public TournamentScene()
        {
            IsAppBarEnabled = true;

            base.Background = "03-002-02-004";
            // Update compares ElapsedTime against this value, and once it exceeds 10 the scene
            // moves on by itself.
            MaxDuration = 10;

            if (((ButtonSoccerController)Controller.Instance).GameStageEnum == ButtonSoccerController.GameStage.QuarterFinal) SetQuarterFinal();
            else if (((ButtonSoccerController)Controller.Instance).GameStageEnum == ButtonSoccerController.GameStage.SemiFinal)
            {
                SetQuarterFinal();
                SetSemiFinal();
            }
            else if (((ButtonSoccerController)Controller.Instance).GameStageEnum == ButtonSoccerController.GameStage.Final)
            {

                SetQuarterFinal();
                SetSemiFinal();
                SetFinal();
            }


            GameConstants.ShareText = "I'm playing IXRONOR Button Soccer #pelrinix ";
        }
        /// <summary>
        /// Lays out the QuarterFinal list in its order: indices 0 to 3 go on the left half and 4 to
        /// 7 on the right, and each pair (0,4), (1,5), (2,6), (3,7) shares a row. Ends by setting
        /// the stage to SemiFinal.
        /// </summary>
        private void SetQuarterFinal()
        {
            int i = 0;

            // Top and Left are declared outside the loop, so an index of 8 or more, which matches
            // no row branch, reuses the previous slot's Top while t restarts at 0.
            int Top = 0;
            int Left = 0;
            foreach (var country in ((ButtonSoccerController)Controller.Instance).QuarterFinal)
            {
                double t = 0;
                double l = 0;
                // Both sprites start with an empty name and no resources; SetCountryinfo fills
                // them in.
                Sprite Country = new Sprite("", this);
                Country.Resources.Clear();

                Sprite Text = new Sprite("", this);
                Text.Resources.Clear();

                Country.Width = 60;
                Country.Height = 60;

                Text.Width = 135;
                Text.Height = 55;

                // These later sizes are the ones the layout uses: a 179 by 26 label and a 40 by 40
                // flag.
                Text.Width = 179;
                Text.Height = 26;

                Country.Width = 40;
                Country.Height = 40;

                if (i < 4)
                {
                    // Centres the label on x = 165 and the flag on x = 322; subtracting half the
                    // size turns a centre into a top-left corner. Example: the flag's Left is 322
                    // - 20 = 302.
                    l = 165.0d - Text.Width / 2;
                    Left = 322 - (int)Country.Width / 2;
                }
                else
                {
                    // Example for index 5: the label is centred on x = 795 and the flag's Left is
                    // 642 - 20 = 622.
                    l = 795.0d - Text.Width / 2;
                    Left = 642 - (int)Country.Width / 2;
                }
                if (i == 0 || i == 4)
                {
                    t = 185.0d - Text.Height / 2;
                    Top = 185 - (int)Country.Height / 2;
                }
                else if (i == 1 || i == 5)
                {
                    // For index 1 or 5 the label top is 256 - 13 = 243 and the flag top is 256 -
                    // 20 = 236, so both are vertically centred on 256.
                    t = 256.0d - Text.Height / 2;
                    Top = 256 - (int)Country.Height / 2;
                }
                else if (i == 2 || i == 6)
                {
                    t = 458.0d - Text.Height / 2;
                    Top = 458 - (int)Country.Height / 2;
                }
                else if (i == 3 || i == 7)
                {
                    t = 530.0d - Text.Height / 2;
                    Top = 530 - (int)Country.Height / 2;
                }
                Text.CurrentPosition = new Vector2D(l, t);
                Country.CurrentPosition = new Vector2D(Left, Top, 5);
                i++;
                // Passing the stage text puts it into both sprite names, so a country drawn again
                // in later rounds gets different sprite names.
                SetCountryinfo(country, Country, Text, "QuarterFinal");
            }
            ((ButtonSoccerController)Controller.Instance).GameStageEnum = ButtonSoccerController.GameStage.SemiFinal;

        }

        /// <summary>
        /// Places the SemiFinal flags: indices 0 and 1 at Left 389 - 20 = 369, indices 2 and 3 at
        /// 579 - 20 = 559. Even indices get Top 222 - 20 = 202 and odd indices Top 494 - 20 = 474.
        /// Left subtracts half the height, which equals half the width because the flag is square.
        /// Ends by setting the stage to Final.
        /// </summary>
        private void SetSemiFinal()
        {
            int i = 0;

            int Top = 0;
            int Left = 0;
            foreach (var country in ((ButtonSoccerController)Controller.Instance).SemiFinal)
            {
                Sprite Country = new Sprite("", this);
                Country.Resources.Clear();

                Sprite Text = new Sprite("", this);
                Text.Resources.Clear();

                Country.Width = 60;
                Country.Height = 60;

                Text.Width = 135;
                Text.Height = 55;

                Country.Width = 40;
                Country.Height = 40;

                if (i < 2)
                {
                    Left = 389 - (int)Country.Height / 2;
                }
                else
                {
                    Left = 579 - (int)Country.Height / 2;

                }
                if (i == 0 || i == 2)
                {
                    Top = 222 - (int)Country.Height / 2;
                }
                else if (i == 1 || i == 3)
                {
                    Top = 494 - (int)Country.Height / 2;
                }
                // The name label still gets its resource, but it is placed at (-200, 0), a
                // negative x, rather than next to its flag.
                Text.CurrentPosition = new Vector2D(-200, 0);
                Country.CurrentPosition = new Vector2D(Left, Top, 5);
                i++;
                SetCountryinfo(country, Country, Text, "SemiFinal");
            }
            ((ButtonSoccerController)Controller.Instance).GameStageEnum = ButtonSoccerController.GameStage.Final;

        }

        /// <summary>
        /// Places the Final flags on one row at Top 365 - 20 = 345: the first at Left 369, every
        /// later one at 575 - 20 = 555. Ends by setting the stage to GameOver, so a later build of
        /// this scene matches no branch and draws no rounds.
        /// </summary>
        private void SetFinal()
        {
            int i = 0;

            int Top = 0;
            int Left = 0;
            foreach (var country in ((ButtonSoccerController)Controller.Instance).Final)
            {
                Sprite Country = new Sprite("", this);
                Country.Resources.Clear();

                Sprite Text = new Sprite("", this);
                Text.Resources.Clear();

                Country.Width = 60;
                Country.Height = 60;

                Text.Width = 135;
                Text.Height = 55;

                Country.Width = 40;
                Country.Height = 40;

                if (i < 1)
                {
                    Left = 389 - (int)Country.Height / 2;
                }
                else
                {
                    Left = 575 - (int)Country.Height / 2;

                }

                Top = 365 - (int)Country.Height / 2;
                Text.CurrentPosition = new Vector2D(-200, 0);
                Country.CurrentPosition = new Vector2D(Left, Top, 5);
                i++;
                SetCountryinfo(country, Country, Text, "Final");
            }
            ((ButtonSoccerController)Controller.Instance).GameStageEnum = ButtonSoccerController.GameStage.GameOver;

        }

        /// <summary>
        /// Maps a country value to its class's ButtonOnGame and Text resource keys, registers each
        /// key on its sprite and selects it, then names each sprite key + "1" + stage. Every caller
        /// here passes stage, so the "final8" default is not reached from this class. A country
        /// with no case leaves both sprites without resources or names, yet they are still added to
        /// Sprites.
        /// </summary>
        private void SetCountryinfo(ButtonSoccerConstants.Countries country, Sprite countrySprite, Sprite textSprite, string stage = "final8")
        {
            switch (country)
            {
                case ButtonSoccerConstants.Countries.Brazil:
                    countrySprite.Name = Brazil.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Brazil.ButtonOnGame);
                    textSprite.Resources.Add(Brazil.Text);
                    countrySprite.CurrentResource = Brazil.ButtonOnGame;
                    textSprite.Name = Brazil.Text + "1" + stage;
                    textSprite.CurrentResource = Brazil.Text;
                    break;

                case ButtonSoccerConstants.Countries.Italy:
                    countrySprite.Name = Italy.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Italy.ButtonOnGame);
                    textSprite.Resources.Add(Italy.Text);
                    countrySprite.CurrentResource = Italy.ButtonOnGame;
                    textSprite.Name = Italy.Text + "1" + stage;
                    textSprite.CurrentResource = Italy.Text;
                    break;

                case ButtonSoccerConstants.Countries.Spain:
                    countrySprite.Name = Spain.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Spain.ButtonOnGame);
                    textSprite.Resources.Add(Spain.Text);
                    countrySprite.CurrentResource = Spain.ButtonOnGame;
                    textSprite.Name = Spain.Text + "1" + stage;
                    textSprite.CurrentResource = Spain.Text;
                    break;

                case ButtonSoccerConstants.Countries.Mexico:
                    countrySprite.Name = Mexico.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Mexico.ButtonOnGame);
                    textSprite.Resources.Add(Mexico.Text);
                    countrySprite.CurrentResource = Mexico.ButtonOnGame;
                    textSprite.Name = Mexico.Text + "1" + stage;
                    textSprite.CurrentResource = Mexico.Text;
                    break;

                case ButtonSoccerConstants.Countries.Japain:
                    countrySprite.Name = Japain.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Japain.ButtonOnGame);
                    textSprite.Resources.Add(Japain.Text);
                    countrySprite.CurrentResource = Japain.ButtonOnGame;
                    textSprite.Name = Japain.Text + "1" + stage;
                    textSprite.CurrentResource = Japain.Text;
                    break;

                case ButtonSoccerConstants.Countries.Nigeria:
                    countrySprite.Name = Nigeria.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Nigeria.ButtonOnGame);
                    textSprite.Resources.Add(Nigeria.Text);
                    countrySprite.CurrentResource = Nigeria.ButtonOnGame;
                    textSprite.Name = Nigeria.Text + "1" + stage;
                    textSprite.CurrentResource = Nigeria.Text;
                    break;

                case ButtonSoccerConstants.Countries.Uruguay:
                    countrySprite.Name = Uruguay.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Uruguay.ButtonOnGame);
                    textSprite.Resources.Add(Uruguay.Text);
                    countrySprite.CurrentResource = Uruguay.ButtonOnGame;
                    textSprite.Name = Uruguay.Text + "1" + stage;
                    textSprite.CurrentResource = Uruguay.Text;
                    break;

                // Taiti resolves through the using alias at the top of the file to a class in a
                // different namespace from the other countries.
                case ButtonSoccerConstants.Countries.Taiti:
                    countrySprite.Name = Taiti.ButtonOnGame + "1" + stage;
                    countrySprite.Resources.Add(Taiti.ButtonOnGame);
                    textSprite.Resources.Add(Taiti.Text);
                    countrySprite.CurrentResource = Taiti.ButtonOnGame;
                    textSprite.Name = Taiti.Text + "1" + stage;
                    textSprite.CurrentResource = Taiti.Text;
                    break;
            }

            // Adding to Sprites is what puts the pair into the scene; it happens on every call,
            // whatever the switch matched.
            Sprites.Add(countrySprite);
            Sprites.Add(textSprite);
        }

        private enum Direction
        {
            STOP,
            LEFT,
            RIGHT
        };

        /// <summary>
        /// After base Update, once ElapsedTime exceeds MaxDuration (10) the scene changes to
        /// PreMatchScene, the same target that a click leads to.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (ElapsedTime > MaxDuration)
            {
                Controller.Instance.ChangeScene(new PreMatchScene());
            }
        }

        /// <summary>
        /// Leaving by the back button discards the players list, while leaving by timeout or click
        /// keeps it and goes on to PreMatchScene.
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            ((ButtonSoccerController)Controller.Instance).Players.Clear();
            Controller.Instance.ChangeScene(new MainScene());
        }

        /// <summary>
        /// A click anywhere skips the remaining wait and goes straight to PreMatchScene; the
        /// position is passed only to the base handler.
        /// </summary>
        public override void WarnElementsOfClick(Vector2D position)
        {
            base.WarnElementsOfClick(position);
            Controller.Instance.ChangeScene(new PreMatchScene());
        }
    }
}
