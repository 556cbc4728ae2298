/*
 * Runs a single-player 16-team knockout. Initialize1PlayerGame draws the entrants and simulates
 * the CPU-only matches, and each later Initialize method seeds its round with Players[0]'s country
 * plus the previous round's simulated winners. The methods share CountryToCompare, NextMatchTeams
 * and AuxMatchTeam, which only Initialize1PlayerGame creates, so it must run first and the rounds
 * must follow as quarter, semi, then final. Each step sets Players[1] to that round's first listed
 * team and then switches to a new TournamentScene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class ButtonSoccerController : Controller
    {
        /// <summary>
        /// Buffer of at most two countries waiting for a simulated match; it is emptied as soon as
        /// a pair is decided, so an unpaired leftover would join the next pairing.
        /// </summary>
        public List<ButtonSoccerConstants.Countries> CountryToCompare {set; get;}
        public enum GameMode { Single, Multiplayer}
        public enum GameStage { Final8, QuarterFinal, SemiFinal, Final, GameOver}
        public GameMode GameModeEnum { get; set; }
        public GameStage GameStageEnum;
        /// <summary>
        /// After the draw it holds all 16 entrants: the selected country at index 0, then the other
        /// 15 in random draw order.
        /// </summary>
        public List<ButtonSoccerConstants.Countries> Final8 {set;get;}
        /// <summary>
        /// QuarterFinal, SemiFinal and Final each start with Players[0]'s country, followed by the
        /// teams carried from the previous round, giving 8, 4 and 2 entries over a full run.
        /// </summary>
        public List<ButtonSoccerConstants.Countries> QuarterFinal { set; get; }
        public List<ButtonSoccerConstants.Countries> SemiFinal { set; get; }
        public List<ButtonSoccerConstants.Countries> Final { set; get; }
        public Scenes.Player StartTurn { get; set; }

        // Defines the enemies of the player in a cup.
        public List<ButtonSoccerConstants.Countries> AuxMatchTeam { set; get; }

        // Defines the enemies of the player in a cup.
        public List<ButtonSoccerConstants.Countries> NextMatchTeams { set; get; }

        public int ActivePlayer { get; set; }

        /// <summary>
        /// Registers itself as the static Controller.Instance, which the Initialize methods use to
        /// reach Players and ChangeScene; constructing another controller redirects those calls to
        /// the newer one.
        /// </summary>
        public ButtonSoccerController()
            : base()
        {
            Controller.Instance = this;
            LoadingResource = "03-002-03-170";
        }

        // Initializes the game Tournment with 16 countries.
        public void Initialize1PlayerGame(ButtonSoccerConstants.Countries selectedCountry)
        {
            this.GameModeEnum = GameMode.Single;
            AuxMatchTeam = new List<ButtonSoccerConstants.Countries>();
            NextMatchTeams = new List<ButtonSoccerConstants.Countries>();
            CountryToCompare = new List<ButtonSoccerConstants.Countries>();

            List<ButtonSoccerConstants.Countries> final8 = new List<ButtonSoccerConstants.Countries>();
            final8.Add(selectedCountry);
            Final8 = final8;
     
            Random random = new Random();


            // You will need to remove the selected country of this list we created and then continue the loop to pick another country.
            List<int> normalSelectedCountries = new List<int>();
            // Because the enum runs from 1 to 16, this collects the 15 ids other than the selected
            // one; selecting Italy (4), for example, leaves 1–3 and 5–16.
            for (int i = 1; i <= 16; i++)
            {
                if (i != (int)selectedCountry)
                {
                    normalSelectedCountries.Add(i);
                }
            }

           
            // cpuTeam is the variable that iterates between the other countries.
            int cpuTeam = 0;
            // Each accepted draw removes its id, so the loop ends once all 15 remaining ids have
            // been drawn.
            while (normalSelectedCountries.Count > 0)
            {
                int pickedTeamIndex = random.Next(0, normalSelectedCountries.Count);
                ButtonSoccerConstants.Countries pickedTeam = (ButtonSoccerConstants.Countries)normalSelectedCountries[pickedTeamIndex];
               
                if (!Final8.Contains(pickedTeam))
                {
                    // The first draw becomes the opening opponent: a new ButtonSoccerPlayer is
                    // appended and then addressed as Players[1], which requires Players to hold
                    // exactly one player beforehand.
                    if (cpuTeam == 0)
                    {
                        Controller.Instance.Players.Add(new ButtonSoccerPlayer());
                        ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = pickedTeam;
                       
                    }
                    // Later draws are paired in draw order, so 14 draws make 7 simulated matches
                    // whose winners fill NextMatchTeams.
                    if (cpuTeam > 0)
                    {
                        
                        CountryToCompare.Add(pickedTeam);
                        if(CountryToCompare.Count == 2){
                            int bestTeam = 0;
                            int worstTeam = 1;
                            // When both strengths are equal, the earlier-drawn team stays as
                            // bestTeam.
                            if(CountryToCompare[0].IdentifiesCountry().WinFactor < CountryToCompare[1].IdentifiesCountry().WinFactor){
                                bestTeam = 1;
                                worstTeam = 0;
                            }
                            // random.Next(1,100) yields 1 to 99, and the stronger side wins when
                            // difference*10+50 exceeds it: a difference of 0 wins 49 of 99 draws,
                            // a difference of 2 wins 69 of 99, and 5 or more always wins.
                            if((CountryToCompare[bestTeam].IdentifiesCountry().WinFactor - CountryToCompare[worstTeam].IdentifiesCountry().WinFactor) * 10 + 50 > random.Next(1,100)){
                                NextMatchTeams.Add(CountryToCompare[bestTeam]);
                               
                            }
                            else
                                NextMatchTeams.Add(CountryToCompare[worstTeam]);
                            CountryToCompare.Clear();
                        }
                     
                    }
                    cpuTeam++;
                    Final8.Add(pickedTeam);
                    normalSelectedCountries.Remove(normalSelectedCountries[pickedTeamIndex]);

                }
            }
            Controller.Instance.ChangeScene(new TournamentScene());
        }

        // Initializes the QuarterFinal phase.
        public void InitializeQuarterFinal()
        {
            Random random = new Random();
            QuarterFinal = new List<ButtonSoccerConstants.Countries>();
            QuarterFinal.Add(((ButtonSoccerPlayer)Players[0]).SelectedCountry);
            // With the 7 draw winners, index 0 becomes Players[1]'s country, and indices 1–6 play
            // (1,2), (3,4) and (5,6), with the winners going to AuxMatchTeam.
            for (int i = 0; i < NextMatchTeams.Count; i++)
            {
                if (i == 0)
                {
                    ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = NextMatchTeams[i];
                }
                if (i > 0)
                {
                    CountryToCompare.Add(NextMatchTeams[i]);
                    if (CountryToCompare.Count == 2)
                    {
                        int bestTeam = 0;
                        int worstTeam = 1;
                        if (CountryToCompare[0].IdentifiesCountry().WinFactor < CountryToCompare[1].IdentifiesCountry().WinFactor)
                        {
                            bestTeam = 1;
                            worstTeam = 0;
                        }
                        // Uses the same difference*10+50 against 1–99 rule as the opening draw.
                        if ((CountryToCompare[bestTeam].IdentifiesCountry().WinFactor - CountryToCompare[worstTeam].IdentifiesCountry().WinFactor) * 10 + 50 > random.Next(1, 100))
                        {
                            AuxMatchTeam.Add(CountryToCompare[bestTeam]);

                        }
                        else
                            AuxMatchTeam.Add(CountryToCompare[worstTeam]);
                        CountryToCompare.Clear();
                    }
                    
                }
                
                QuarterFinal.Add(NextMatchTeams[i]);
            }
            // Emptied so that InitializeSemiFinal can refill NextMatchTeams with its own winner.
            NextMatchTeams.Clear();
            Controller.Instance.ChangeScene(new TournamentScene());
        }


        // Initializes the Semifinal phase
        public void InitializeSemiFinal()
        {
            Random random = new Random();
            SemiFinal = new List<ButtonSoccerConstants.Countries>();
            SemiFinal.Add(((ButtonSoccerPlayer)Players[0]).SelectedCountry);
            // With AuxMatchTeam's 3 entries, index 0 becomes Players[1]'s country and the only
            // pairing fires at i = 2, matching entries 1 and 2; AuxMatchTeam itself is left
            // unchanged.
            for (int i = 0; i < AuxMatchTeam.Count; i++)
            {
                if (i == 0)
                {
                    ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = AuxMatchTeam[i];
                }
                // Pairs (i-1, i) only for even i from 2 upward, so five entries would give (1,2)
                // and (3,4).
                if (i > 1 && i % 2 == 0)
                {
                    int bestTeam = i - 1;
                    int worstTeam = i;
                    if (AuxMatchTeam[i - 1].IdentifiesCountry().WinFactor < AuxMatchTeam[i].IdentifiesCountry().WinFactor)
                    {
                        bestTeam = i;
                        worstTeam = i - 1;
                    }
                    if ((AuxMatchTeam[bestTeam].IdentifiesCountry().WinFactor - AuxMatchTeam[worstTeam].IdentifiesCountry().WinFactor) * 10 + 50 > random.Next(1, 100))
                    {
                        // NextMatchTeams was emptied by InitializeQuarterFinal, so after three
                        // teams it holds just this one winner.
                        NextMatchTeams.Add(AuxMatchTeam[bestTeam]);
                    }
                    else
                        NextMatchTeams.Add(AuxMatchTeam[worstTeam]);
                }

                SemiFinal.Add(AuxMatchTeam[i]);
            }
            Controller.Instance.ChangeScene(new TournamentScene());
        }


        /// <summary>
        /// Builds the final from Players[0]'s country plus NextMatchTeams; with the single
        /// semifinal winner the list has 2 entries, and that winner becomes Players[1]'s country.
        /// Nothing is simulated or cleared here.
        /// </summary>
        public void InitializeFinal()
        {
            Final = new List<ButtonSoccerConstants.Countries>();
            Final.Add(((ButtonSoccerPlayer)Players[0]).SelectedCountry);
            for (int i = 0; i < NextMatchTeams.Count; i++)
            {
                if (i == 0)
                {
                    ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = NextMatchTeams[i];
                }
                Final.Add(NextMatchTeams[i]);
            }
            Controller.Instance.ChangeScene(new TournamentScene());
        }

        public override void ChangeScene(Velvetra.Game.Engine.Shared.Scene scene)
        {
            // A null scene falls back to MainScene, so passing null returns the game to it.
            if (scene == null)
            {
                scene = new MainScene();
            }
            base.ChangeScene(scene);
        }
    }

    /// <summary>
    /// Engine player that also carries a chosen country; the controller casts Players[0] and
    /// Players[1] to this type, so both must be instances of it.
    /// </summary>
    public class ButtonSoccerPlayer : Velvetra.Game.Engine.Shared.Player
    {
        public ButtonSoccerConstants.Countries SelectedCountry { get; set; }
    }
}
