namespace Velvetra.Game.ButtonSoccer.Logic
{
    /// <summary>
    /// Global constants
    /// </summary>
    public class ButtonSoccerConstants
    {
        /// <summary>
        /// To check if must show the exit game button in menu
        /// </summary>
        public static bool HAS_PAUSE_BUTTON = false;
        /// <summary>
        /// Set if the game mode is currently singleplayer
        /// </summary>
        public static bool ISSINGLEPLAYER = false;

        #region Constantes

        /// <summary>
        /// Defines the id of the starting player.
        /// </summary>
        public static int ID_PLAYER_START = 1;

        /// <summary>
        /// Define enum the value 0 for Goal_team_1
        /// </summary>
        public static int GOAL_TEAM_1 = 0;

        /// <summary>
        /// Defines all the goal count for the Team 1 on a single match.
        /// </summary>
        public static int ALL_GOALS_TEAM1 = 0;

        /// <summary>
        /// Defines all the goal count for the Team 2 on a single match.
        /// </summary>
        public static int ALL_GOALS_TEAM2 = 0;

        /// <summary>
        /// Define enum the value 0 for Goal_team_2
        /// </summary>
        public static int GOAL_TEAM_2 = 0;

        /// <summary>
        /// Define match time
        /// </summary>
        public static int MATCH_TIME = 3;

        /// <summary>
        /// Define match time
        /// </summary>
        public static int MATCH_TIME_MULTIPLAYER = 5;

        /// <summary>
        /// Define the interval time of a turn.
        /// </summary>
        public static int TURN_TIME = 30;

        /// <summary>
        /// Define de minimum velocity for the button.
        /// </summary>
        public static int MIN_BUTTON_SPEED = 150;
        
        /// <summary>
        /// Define the velocity speed
        /// </summary>
        public static int SPEED_COEFICIENT = 100;

        /// <summary>
        /// Define friction to the ball slows the ball.
        /// </summary>
        public static int FRICTION = 100;

        /// <summary>
        /// Define left soccer field position
        /// </summary>
        public static double FIELD_X = 30.0;

        /// <summary>
        /// Define upper soccer field  position
        /// </summary>
        public static double FIELD_Y = 110.0;

        /// <summary>
        /// Define width soccer field size
        /// </summary>
        public static double FIELD_WIDTH = 905.0;

        /// <summary>
        /// Define height soccer field size
        /// </summary>
        public static double FIELD_HEIGHT = 435.0;

        /// <summary>
        /// Define left external soccer field position
        /// </summary>
        public static double OUTERFIELD_X = 0.0;

        /// <summary>
        /// Define upper external soccer field  position
        /// </summary>
        public static double OUTERFIELD_Y = 74.0;

        /// <summary>
        /// Define width external soccer field size
        /// </summary>
        public static double OUTERFIELD_WIDTH = 960.0;

        /// <summary>
        /// Define height external soccer field size
        /// </summary>
        public static double OUTERFIELD_HEIGHT = 500.0;

        /// <summary>
        /// Define the height goal post size
        /// </summary>
        public static double GOAL_POST_HEIGHT = 8.0;

        /// <summary>
        /// Define ball initial x position. 
        /// </summary>
        public static double BALL_INITIAL_X = 622.0;


        /// <summary>
        /// Define ball initial y position.
        /// </summary>
        public static double BALL_INITIAL_Y = 386.0;

        /// <summary>
        /// Access configuration user constant.
        /// </summary>
        public static string USER_CONFIGURATION = "VelvetraConfigurationButton";

		/// <summary>
        /// Number of seconds that the CPU "thinks" before deciding so
        /// </summary>
        public static double CPU_THINKING_SECONDS = 2.0;
        #endregion

        #region Enumeradors

        /// <summary>
        /// Defines the Total About All Countries
        /// </summary>
        public enum Countries
        {
            /// <summary>
            /// Only Country, Brazil.
            /// </summary>
            Brazil = 1,

            /// <summary>
            /// Only Country, Italy.
            /// </summary>
            Italy = 2,

            /// <summary>
            /// Only Country, Spain.
            /// </summary>
            Spain = 3,

            /// <summary>
            /// Only Country, Mexico.
            /// </summary>
            Mexico = 4,

            /// <summary>
            /// Only Country, Japain.
            /// </summary>
            Japain = 5,

            /// <summary>
            /// Only Country, Nigeria.
            /// </summary>
            Nigeria = 6,

            /// <summary>
            /// Only Country, Uruguay.
            /// </summary>
            Uruguay = 7,

            /// <summary>
            /// Only Country, Taiti.
            /// </summary>
            Taiti = 8,

        }
        #endregion
    }
}
