/*
 * Holds the tournament's country ids and game-wide tuning values as public static fields that are
 * neither const nor readonly, so any code can read or overwrite them at runtime. The goal tallies
 * start at zero, and the controller's draw relies on the numeric values of Countries.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class ButtonSoccerConstants
    {
        /// <summary>
        /// Brazil is pinned to 1, so the sixteen values run from 1 to 16 in declared order, which
        /// is exactly the range the controller loops over to build the draw.
        /// </summary>
        public enum Countries : int {
            Brazil = 1,
            Argentina,
            USA,
            Italy,
            France,
            Spain,
            Mexico,
            Japain,
            Germany,
            England,
            Portugal,
            Netherlands,
            Nigeria,
            Cameroon,
            Russia,
            Uruguay
        }

        public static int ID_PLAYER_START = 1;

        public static int GOAL_TEAM_1 = 0;
		public static int ALL_GOALS_TEAM1 = 0;
		public static int ALL_GOALS_TEAM2 = 0;
        public static int GOAL_TEAM_2 = 0;
        public static int MATCH_TIME = 3;
        public static int MATCH_TIME_MULTIPLAYER = 5;
        public static int TURN_TIME = 30;
        public static int MIN_BUTTON_SPEED = 150;
        public static int SPEED_COEFICIENT = 100;
        public static int FRICTION = 100;

        public static bool HAS_PAUSE_BUTTON = false;
        public static bool ISSINGLEPLAYER = false;      

        /// <summary>
        /// The inner field spans x 55 to 1230 and y 125 to 689, which lies inside the outer area of
        /// x 0 to 1280 and y 75 to 732.
        /// </summary>
        public static double FIELD_X = 55;
        public static double FIELD_Y = 125;
        public static double FIELD_WIDTH = 1175;
        public static double FIELD_HEIGHT = 564;
		public static double OUTERFIELD_X = 0;
        public static double OUTERFIELD_Y = 75;
        public static double OUTERFIELD_WIDTH = 1280;
        public static double OUTERFIELD_HEIGHT = 657;
        public static double GOAL_POST_HEIGHT = 8;

        public static double BALL_INITIAL_X = 622;
        public static double BALL_INITIAL_Y = 386;

        public static double CPU_THINKING_SECONDS = 2;
        public static string USER_CONFIGURATION = "VelvetraConfigurationButton";
    }
}
