/*
 * Bundles the display data of one team-selection country in a single instance: round flag, text,
 * goalkeeper, two button resources and a win factor. The static CreateFromCountry maps a
 * ButtonSoccerConstants.Countries value to the matching static country class and copies its six
 * values into a new GenericCountry. Callers can then work with any country through one type. The
 * properties stay publicly settable, and changing them on an instance leaves the static source
 * values untouched.
 */
using Velvetra.Game.ButtonSoccer.Logic.Countries;
using Velvetra.Game.PelriNix.Logic.WindowsStore.Countries;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection
{
    public class GenericCountry
    {
        #region PROPERTIES

        public string RoundFlag
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }
        public string GoalKeeper
        {
            get;
            set;
        }
        public string ButtonUnderReflector
        {
            get;
            set;
        }
        public string ButtonOnGame
        {
            get;
            set;
        }
        /// <summary>
        /// Filled from the country class's FactorWin value, copied unchanged despite the different
        /// name.
        /// </summary>
        public int WinFactor
        {
            get;
            set;
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Assigns each argument to its property in parameter order with no checks, so null strings
        /// and any int are stored exactly as given.
        /// </summary>
        public GenericCountry(string roundFlag, string text, string goalKeeper, string buttonUnderReflector, string buttonOnGame, int factorWin)
        {
            this.RoundFlag = roundFlag;
            this.Text = text;
            this.GoalKeeper = goalKeeper;
            this.ButtonUnderReflector = buttonUnderReflector;
            this.ButtonOnGame = buttonOnGame;
            this.WinFactor = factorWin;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Compares the enum against seven countries in turn and builds a new instance on every
        /// call, so two calls for the same country return distinct objects.
        /// </summary>
        public static GenericCountry CreateFromCountry(ButtonSoccerConstants.Countries p)
        {
            GenericCountry genericCountry = null;

            if(p == ButtonSoccerConstants.Countries.Brazil)
            {
                genericCountry = new GenericCountry(Brazil.RoundFlag, Brazil.Text, Brazil.GoalKeeper, Brazil.ButtonUnderReflector, Brazil.ButtonOnGame, Brazil.FactorWin);
            }
            else if(p == ButtonSoccerConstants.Countries.Italy)
            {
                genericCountry = new GenericCountry(Italy.RoundFlag, Italy.Text, Italy.GoalKeeper, Italy.ButtonUnderReflector, Italy.ButtonOnGame, Italy.FactorWin);
            }
            else if(p == ButtonSoccerConstants.Countries.Japain)
            {
                genericCountry = new GenericCountry(Japain.RoundFlag, Japain.Text, Japain.GoalKeeper, Japain.ButtonUnderReflector, Japain.ButtonOnGame, Japain.FactorWin);
            }
            else if(p == ButtonSoccerConstants.Countries.Mexico)
            {
                genericCountry = new GenericCountry(Mexico.RoundFlag, Mexico.Text, Mexico.GoalKeeper, Mexico.ButtonUnderReflector, Mexico.ButtonOnGame, Mexico.FactorWin);
            }
            else if(p == ButtonSoccerConstants.Countries.Nigeria)
            {
                genericCountry = new GenericCountry(Nigeria.RoundFlag, Nigeria.Text, Nigeria.GoalKeeper, Nigeria.ButtonUnderReflector, Nigeria.ButtonOnGame, Nigeria.FactorWin);
            }
            else if(p == ButtonSoccerConstants.Countries.Spain)
            {
                genericCountry = new GenericCountry(Spain.RoundFlag, Spain.Text, Spain.GoalKeeper, Spain.ButtonUnderReflector, Spain.ButtonOnGame, Spain.FactorWin);
            }
            else if(p == ButtonSoccerConstants.Countries.Uruguay)
            {
                genericCountry = new GenericCountry(Uruguay.RoundFlag, Uruguay.Text, Uruguay.GoalKeeper, Uruguay.ButtonUnderReflector, Uruguay.ButtonOnGame, Uruguay.FactorWin);
            }
            else
            {
                // Every value not matched above falls through to Taiti's data, including Taiti
                // itself and any other enum member or cast integer, so the method never returns
                // null.
                genericCountry = new GenericCountry(Taiti.RoundFlag, Taiti.Text, Taiti.GoalKeeper, Taiti.ButtonUnderReflector, Taiti.ButtonOnGame, Taiti.FactorWin);
            }

            return genericCountry;
        }

        #endregion
    }
}
