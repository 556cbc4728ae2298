using System;
using Velvetra.Game.Engine.Shared;
using System.Collections.Generic;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    /// <summary>
    /// This is the ButtonSoccerController Gameplay Class.
    /// </summary>
    public class ButtonSoccerController : Controller
    {
        #region ENUMS
        
        /// <summary>
        /// Game's mode.
        /// 1 Player/2 Players.
        /// </summary>
        public enum GameMode
        {
            /// <summary>
            /// This enumerator is to 1 player mode.
            /// </summary>
            Single = 0,
            /// <summary>
            /// This enumerator is to 2 players mode.
            /// </summary>
            Multiplayer = 1
        }


        /// <summary>
        /// Game stage.
        /// </summary>
        public enum GameStage
        {
            /// <summary>
            /// Quarter final stage.
            /// </summary>
            QuarterFinal = 0,
            /// <summary>
            /// Semi final stage.
            /// </summary>
            SemiFinal = 1,
            /// <summary>
            /// Final stage.
            /// </summary>
            Final = 2,

            GameOver = 3
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Velvetra.Game.ButtonSoccer.Logic.ButtonSoccerController"/> inverts the movement.
        /// </summary>
        /// <value>
        /// <c>true</c> if inverts the movement; otherwise, <c>false</c>.
        /// </value>
        public bool InvertMovement;

		/// <summary>
		/// Gets or sets the game mode enum.
		/// </summary>
		/// <value>
		/// The game mode enum.
		/// </value>
		public GameMode GameModeEnum
        {
            get;
            set;
        }

        /// <summary>
		/// The game stage enum.
        /// </summary>
		public GameStage GameStageEnum;
     
        /// <summary>
		/// Gets or sets the final8.
		/// </summary>
		/// <value>
		/// The final8.
		/// </value>
		public List<ButtonSoccerConstants.Countries> Final8
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets the quarter final.
        /// </summary>
		/// <value>
		/// The quarter final.
		/// </value>
		public List<ButtonSoccerConstants.Countries> QuarterFinal
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets the semi final.
        /// </summary>
		/// <value>
		/// The semi final.
		/// </value>
		public List<ButtonSoccerConstants.Countries> SemiFinal
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets the final.
		/// </summary>
		/// <value>
		/// The final.
		/// </value>
		public List<ButtonSoccerConstants.Countries> Final
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets the player who starts the turn.
		/// </summary>
		/// <value>
		/// The starting player.
		/// </value>
		public Velvetra.Game.ButtonSoccer.Logic.Scenes.Player StartTurn
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the winners of the simulated matches.
        /// </summary>
        public List<ButtonSoccerConstants.Countries> AuxMatchTeam
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the teams of the next match.
        /// </summary>
        public List<ButtonSoccerConstants.Countries> NextMatchTeams
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the countries being compared in a simulated match.
        /// </summary>
        public List<ButtonSoccerConstants.Countries> CountryToCompare
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the active player.
        /// </summary>
        public int ActivePlayer
        {
            get;
            set;
        }
        #endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Velvetra.Game.ButtonSoccer.Logic.ButtonSoccerController"/> class.
		/// </summary>
		public ButtonSoccerController()
        {
            // Register this instance as the shared controller first, so later calls through
            // Controller.Instance in this class reach this object.
            Instance = this;
            LoadingResource = "03-002-03-170";

            // These lists start empty so a tournament step can append to them without a null
            // check.
            NextMatchTeams = new List<ButtonSoccerConstants.Countries>();
			AuxMatchTeam = new List<ButtonSoccerConstants.Countries>();
			CountryToCompare=new List<ButtonSoccerConstants.Countries>();
        }
        
        /// <summary>
        /// Initializes the 1 player game.
        /// </summary>
        /// <param name="selectedCountry"></param>
        public void Initialize1PlayerGame(ButtonSoccerConstants.Countries selectedCountry)
        {
            // Builds the eight-team bracket for a single-player game, picks the human player's
            // opponent and simulates the other three quarter-final matches up front.
            GameModeEnum = GameMode.Single;
            AuxMatchTeam = new List<ButtonSoccerConstants.Countries>();
            NextMatchTeams = new List<ButtonSoccerConstants.Countries>();
            CountryToCompare=new List<ButtonSoccerConstants.Countries>();
            List<int> lisRandom = new List<int>();
            // Final8[0] is always the player's country. The other seven follow in the order they
            // are drawn.
            Final8 = new List<ButtonSoccerConstants.Countries> { selectedCountry };
            int countList=0;
            // Country values are taken as 1 to 8. Every value except the player's goes into the
            // draw pool.
            for (int a = 1; a <= 8; a++)
            {
                if (a != (int)selectedCountry)
                {
                    lisRandom.Add(a);
                }
            }
            Random r= new Random();
            // Each pass removes one pool entry, so the loop runs seven times. With one entry left,
            // Next(0, 0) returns 0, so the last entry is still drawn.
            while (lisRandom.Count > 0)
            {
                int result=r.Next(0, lisRandom.Count-1);
                ButtonSoccerConstants.Countries country=(ButtonSoccerConstants.Countries)lisRandom[result];
                if (!Final8.Contains(country))
                {
                    // The first country drawn becomes the opponent. This assumes Players holds
                    // only the human player, so the new player lands at index 1.
                    if (countList == 0)
                    {
                        Velvetra.Game.Engine.Shared.Controller.Instance.Players.Add(new ButtonSoccerPlayer());
                        ((ButtonSoccerPlayer)Velvetra.Game.Engine.Shared.Controller.Instance.Players[1]).SelectedCountry = country;
                    }
                    // The remaining six countries are paired in draw order, and each pair is
                    // decided at once. This gives three winners in NextMatchTeams.
                    if(countList>0)
                    {
                        CountryToCompare.Add(country);
                        if (CountryToCompare.Count == 2)
                        {
                            int firstPos=0;
                            int secondPos=1;
                            var first=Velvetra.Game.ButtonSoccer.Logic.Elements.Game.Statics.IdentifiesCountry(CountryToCompare[0]);
                            var second=Velvetra.Game.ButtonSoccer.Logic.Elements.Game.Statics.IdentifiesCountry(CountryToCompare[1]);
                            // After this swap, firstPos points at the team with the higher
                            // WinFactor.
                            if (first.WinFactor < second.WinFactor)
                            {
                                firstPos = 1;
                                secondPos = 0;
                            }
                            // The favourite wins when 50 plus ten times the WinFactor gap beats a
                            // roll of 1 to 99. A gap of 3 gives 80, so rolls 1 to 79 win. Equal
                            // factors give 49 in 99, and a gap of 5 or more always wins.
                            if ((Math.Abs(first.WinFactor - second.WinFactor) * 10) + 50 > r.Next(1, 100))
                            {
                                NextMatchTeams.Add(CountryToCompare[firstPos]);
                            }
                            else
                            {
                                NextMatchTeams.Add(CountryToCompare[secondPos]);
                            }
                            // Clear the pair so the next two draws form a new match.
                            CountryToCompare.Clear();
                        }
                    }
                  
                    countList++;
                    Final8.Add(country);
                    // Remove by value rather than by index. The pool holds no duplicates, so this
                    // removes exactly the drawn entry.
                    lisRandom.Remove(lisRandom[result]);
                }
            }
           
            Velvetra.Game.Engine.Shared.Controller.Instance.ChangeScene(new Scenes.TournamentScene());
        }


        /// <summary>
        /// Initializes the quarter final grid to play.
        /// </summary>
        /// <param name="selectedCountry">Selected country by user.</param>
        public void InitializeQuarterFinal(ButtonSoccerConstants.Countries selectedCountry)
        {
            // Builds the quarter-final grid from the country already stored on Players[0] and then
            // shows the tournament scene.
            ButtonSoccerController controller = (ButtonSoccerController)Velvetra.Game.Engine.Shared.Controller.Instance;
	        Random r = new Random();
            GameModeEnum = GameMode.Single;
            QuarterFinal = new List<ButtonSoccerConstants.Countries>();
            // QuarterFinal[0] is the player's country. CreateTournament puts the opponent at index
            // 1.
            QuarterFinal.Add(((ButtonSoccerPlayer)controller.Players[0]).SelectedCountry);
            CreateTournament(((ButtonSoccerPlayer)controller.Players[0]).SelectedCountry);

            Velvetra.Game.Engine.Shared.Controller.Instance.ChangeScene(new Scenes.TournamentScene());
        }


        /// <summary>
        /// Creates the tournament.
        /// </summary>
		/// <param name="playerCountry">Player country.</param>
        private void CreateTournament(ButtonSoccerConstants.Countries playerCountry)
        {
			// Redraw until the opponent differs from the player's country.
			int rndCountry = Randomizer.Next(1, 8);
            while (rndCountry == (int)playerCountry)
			{
                rndCountry = Randomizer.Next(1, 8);
            }

            // Assumes Players holds only the human player, so the opponent becomes Players[1].
            Velvetra.Game.Engine.Shared.Controller.Instance.Players.Add(new ButtonSoccerPlayer());
            ((ButtonSoccerPlayer)Velvetra.Game.Engine.Shared.Controller.Instance.Players[1]).SelectedCountry = (ButtonSoccerConstants.Countries)rndCountry;
			QuarterFinal.Add((ButtonSoccerConstants.Countries)rndCountry);

            // Fill the remaining six slots in ascending country order, skipping the player and the
            // opponent, so QuarterFinal ends with eight entries.
            for (int j = 1; j <= 8; j++)
            {
                if (j != (int)playerCountry && !QuarterFinal.Contains((ButtonSoccerConstants.Countries)j))
                {
                    QuarterFinal.Add((ButtonSoccerConstants.Countries)j);
                }
            }
            GenerateWinnders();
        }

        /// <summary>
        /// Simulates the three quarter-finals the player is not in, using pairs (2,3), (4,5) and
        /// (6,7). The winners go to AuxMatchTeam in that order.
        /// </summary>
        private void GenerateWinnders()
        {
            int pos=0;
            AuxMatchTeam = new List<ButtonSoccerConstants.Countries>();
			// This starting value is never used, because pos starts at 0 and the first pass
			// overwrites it.
			ButtonSoccerConstants.Countries country = ButtonSoccerConstants.Countries.Taiti;
            for (int j = 2; j < QuarterFinal.Count; j++)
            {
                if (pos == 0)
                {
                    country=QuarterFinal[j];
                    pos++;
                }
                else
                {
                    pos=0;
                    // Each side rolls against ten times its WinFactor, so a stronger team tends to
                    // roll higher.
                    int random1 = Randomizer.Next(0,Velvetra.Game.ButtonSoccer.Logic.Elements.Game.Statics.IdentifiesCountry(country).WinFactor * 10);
                    int random2 = Randomizer.Next(0, Velvetra.Game.ButtonSoccer.Logic.Elements.Game.Statics.IdentifiesCountry(QuarterFinal[j]).WinFactor * 10);
                    // On a tie, the second team of the pair goes through.
                    if (random1 > random2)
                    {
						AuxMatchTeam.Add(country);
                    }
                    else
                    {
						AuxMatchTeam.Add(QuarterFinal[j]);
                    }
                }
            }
        }

        /// <summary>
		/// Initializes the semi final.
        /// </summary>
        public void InitializeSemiFinal()
        {
            Random r = new Random();
			SemiFinal = new List<ButtonSoccerConstants.Countries>();
			// SemiFinal[0] is the player's country, followed by the three simulated winners.
			SemiFinal.Add(((ButtonSoccerPlayer)Players[0]).SelectedCountry);
            for (int i = 0; i < AuxMatchTeam.Count; i++)
			{
                // The first simulated winner becomes the player's semi-final opponent.
                if (i == 0)
                {
					((ButtonSoccerPlayer)Velvetra.Game.Engine.Shared.Controller.Instance.Players[1]).SelectedCountry = AuxMatchTeam[i];
                }
                // With three winners this runs only at i == 2. It simulates the other semi-final
                // between entries 1 and 2 and appends the winner to NextMatchTeams. Ties go to
                // entry 2.
                if ((i > 1) && (i % 2 == 0))
                {
                    int random1 = r.Next(0, Velvetra.Game.ButtonSoccer.Logic.Elements.Game.Statics.IdentifiesCountry(AuxMatchTeam[i - 1]).WinFactor * 10);
                    int random2 = r.Next(0, Velvetra.Game.ButtonSoccer.Logic.Elements.Game.Statics.IdentifiesCountry(AuxMatchTeam[i]).WinFactor * 10);
                    if (random1 > random2)
                    {
                        NextMatchTeams.Add(AuxMatchTeam[i - 1]);
                    }
                    else
                    {
                        NextMatchTeams.Add(AuxMatchTeam[i]);
                    }
                }
				SemiFinal.Add(AuxMatchTeam[i]);
            }

            Velvetra.Game.Engine.Shared.Controller.Instance.ChangeScene(new Scenes.TournamentScene());
        }

        /// <summary>
		/// Initializes the final.
        /// </summary>
        public void InitializeFinal()
        {		
            Final = new List<ButtonSoccerConstants.Countries>();
			// Final[0] is the player's country. NextMatchTeams[0] becomes the opponent in the
			// final.
			Final.Add(((ButtonSoccerPlayer)Players[0]).SelectedCountry);
            for (int i = 0; i < NextMatchTeams.Count; i++)
			{
                if (i == 0)
                {
					((ButtonSoccerPlayer)Velvetra.Game.Engine.Shared.Controller.Instance.Players[1]).SelectedCountry = NextMatchTeams[i];
                }

				Final.Add(NextMatchTeams[i]);
            }

            Velvetra.Game.Engine.Shared.Controller.Instance.ChangeScene(new Scenes.TournamentScene());
        }

        /// <summary>
        /// Changes to the scene.
        /// </summary>
        /// <param name="scene">Scene.</param>
        public override void ChangeScene(Scene scene)
        {
            // A null scene falls back to the main scene, so callers can pass null to return to the
            // menu.
            if (scene == null)
                scene = new Scenes.MainScene();                                                                         

            base.ChangeScene(scene);
        }
    }
}
