/*
 * Holds one team's four display strings and its win factor, and turns a value of the Countries
 * enum into a filled instance. CreateFromCountry switches on the enum and passes the six members
 * of the matching static country type to the constructor, always in the same order. The
 * constructor stores them in public settable properties. Each call returns a new object, so
 * changes a caller makes to its properties stay on that instance. Any enum value without its own
 * case, USA included, ends in the default branch and yields USA data.
 */
namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection {
    /// <summary>
    /// Has no behaviour beyond storing values. Every property has a public setter, so the values
    /// can be changed after creation, and nothing keeps them consistent with the country they came
    /// from.
    /// </summary>
    public class GenericCountry {
        /// <summary>
        /// The four strings are stored exactly as given; nothing here rejects null or empty values.
        /// </summary>
        public string RoundFlag { get; set; }        
        public string Text { get; set; }        
        public string GoalKeeper { get; set; }                
        public string ButtonUnderReflector { get; set; }       
        public string ButtonOnGame { get; set; }
        /// <summary>
        /// Receives the source type's FactorWin member through the constructor parameter factorWin,
        /// so one value goes by three spellings across the code.
        /// </summary>
        public int WinFactor { get; set; }

        /// <summary>
        /// Five of the six parameters are strings, so swapping two arguments still compiles. For
        /// example, swapping goalKeeper and buttonUnderReflector silently stores each value in the
        /// other property, so keep call sites in the declared order.
        /// </summary>
        public GenericCountry(string roundFlag, string text, string goalKeeper, string buttonUnderReflector, string buttonOnGame, int factorWin) {
            RoundFlag = roundFlag;
            Text = text;            
          
            GoalKeeper = goalKeeper;
            ButtonUnderReflector = buttonUnderReflector;
            ButtonOnGame = buttonOnGame;
            // WinFactor is copied as an int value, so a later change to the source member does not
            // reach an instance that was already built.
            WinFactor = factorWin;
        }

        /// <summary>
        /// Every case builds its arguments in the order RoundFlag, Text, GoalKeeper,
        /// ButtonUnderReflector, ButtonOnGame, FactorWin, which matches the constructor. A new
        /// country needs a case here that names its own source type. Without that case its value
        /// falls through to default and silently gets USA data instead of failing.
        /// </summary>
        public static GenericCountry CreateFromCountry(ButtonSoccerConstants.Countries p) {
            switch (p) {
                case ButtonSoccerConstants.Countries.Argentina:
                    // The full ButtonSoccer.Logic.Countries path separates these static source
                    // types from the enum ButtonSoccerConstants.Countries, whose members carry the
                    // same names.
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Argentina.RoundFlag,
                        ButtonSoccer.Logic.Countries.Argentina.Text,
                        ButtonSoccer.Logic.Countries.Argentina.GoalKeeper,                                                
                        ButtonSoccer.Logic.Countries.Argentina.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Argentina.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Argentina.FactorWin);
                // Calling with Brazil twice returns two distinct objects holding equal values, so
                // comparing results by reference does not tell whether they describe the same
                // country.
                case ButtonSoccerConstants.Countries.Brazil:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Brazil.RoundFlag,
                        ButtonSoccer.Logic.Countries.Brazil.Text,
                        ButtonSoccer.Logic.Countries.Brazil.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Brazil.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Brazil.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Brazil.FactorWin);
                case ButtonSoccerConstants.Countries.Cameroon:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Cameroon.RoundFlag,
                        ButtonSoccer.Logic.Countries.Cameroon.Text,
                        ButtonSoccer.Logic.Countries.Cameroon.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Cameroon.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Cameroon.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Cameroon.FactorWin);
                case ButtonSoccerConstants.Countries.England:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.England.RoundFlag,
                        ButtonSoccer.Logic.Countries.England.Text,
                        ButtonSoccer.Logic.Countries.England.GoalKeeper,                                                
                        ButtonSoccer.Logic.Countries.England.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.England.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.England.FactorWin);
                case ButtonSoccerConstants.Countries.France:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.France.RoundFlag,
                        ButtonSoccer.Logic.Countries.France.Text,
                        ButtonSoccer.Logic.Countries.France.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.France.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.France.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.France.FactorWin);
                case ButtonSoccerConstants.Countries.Germany:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Germany.RoundFlag,
                        ButtonSoccer.Logic.Countries.Germany.Text,
                        ButtonSoccer.Logic.Countries.Germany.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Germany.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Germany.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Germany.FactorWin);
                case ButtonSoccerConstants.Countries.Italy:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Italy.RoundFlag,
                        ButtonSoccer.Logic.Countries.Italy.Text,
                        ButtonSoccer.Logic.Countries.Italy.GoalKeeper,                       
                        ButtonSoccer.Logic.Countries.Italy.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Italy.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Italy.FactorWin);
                // Both the enum member and the source type are spelled Japain. This case compiles
                // only while both spellings match the names used here, so a rename of either must
                // also change this line.
                case ButtonSoccerConstants.Countries.Japain:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Japain.RoundFlag,
                        ButtonSoccer.Logic.Countries.Japain.Text,
                        ButtonSoccer.Logic.Countries.Japain.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Japain.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Japain.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Japain.FactorWin);
                case ButtonSoccerConstants.Countries.Mexico:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Mexico.RoundFlag,
                        ButtonSoccer.Logic.Countries.Mexico.Text,
                        ButtonSoccer.Logic.Countries.Mexico.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Mexico.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Mexico.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Mexico.FactorWin);
                // Each case returns directly, so no case can run into the next and no break
                // statements are needed.
                case ButtonSoccerConstants.Countries.Netherlands:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Netherlands.RoundFlag,
                        ButtonSoccer.Logic.Countries.Netherlands.Text,
                        ButtonSoccer.Logic.Countries.Netherlands.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Netherlands.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Netherlands.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Netherlands.FactorWin);
                case ButtonSoccerConstants.Countries.Nigeria:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Nigeria.RoundFlag,
                        ButtonSoccer.Logic.Countries.Nigeria.Text,
                        ButtonSoccer.Logic.Countries.Nigeria.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Nigeria.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Nigeria.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Nigeria.FactorWin);
                case ButtonSoccerConstants.Countries.Portugal:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Portugal.RoundFlag,
                        ButtonSoccer.Logic.Countries.Portugal.Text,
                        ButtonSoccer.Logic.Countries.Portugal.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Portugal.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Portugal.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Portugal.FactorWin);
                case ButtonSoccerConstants.Countries.Russia:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Russia.RoundFlag,
                        ButtonSoccer.Logic.Countries.Russia.Text,
                        ButtonSoccer.Logic.Countries.Russia.GoalKeeper,                         
                        ButtonSoccer.Logic.Countries.Russia.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Russia.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Russia.FactorWin);
                case ButtonSoccerConstants.Countries.Spain:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Spain.RoundFlag,
                        ButtonSoccer.Logic.Countries.Spain.Text,
                        ButtonSoccer.Logic.Countries.Spain.GoalKeeper,                         
                        ButtonSoccer.Logic.Countries.Spain.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Spain.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Spain.FactorWin);
                case ButtonSoccerConstants.Countries.Uruguay:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.Uruguay.RoundFlag,
                        ButtonSoccer.Logic.Countries.Uruguay.Text,
                        ButtonSoccer.Logic.Countries.Uruguay.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.Uruguay.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.Uruguay.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.Uruguay.FactorWin);
                // USA shares its body with default, so an unlisted member, or an integer cast to
                // the enum outside its defined values, returns USA data rather than throwing. Code
                // that must detect an unknown country cannot rely on this method to do it.
                case ButtonSoccerConstants.Countries.USA:
                default:
                    return new GenericCountry(ButtonSoccer.Logic.Countries.USA.RoundFlag,
                        ButtonSoccer.Logic.Countries.USA.Text,
                        ButtonSoccer.Logic.Countries.USA.GoalKeeper,                        
                        ButtonSoccer.Logic.Countries.USA.ButtonUnderReflector,
                        ButtonSoccer.Logic.Countries.USA.ButtonOnGame,
                        ButtonSoccer.Logic.Countries.USA.FactorWin);
            }
        }
    }
}
