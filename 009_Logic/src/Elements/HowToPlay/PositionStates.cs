/*
 * Fixed screen points for the tutorial states, one public list per state. The constructor fills
 * every list, and every point uses Z = 2. Each instance builds its own lists, and items are
 * reached by index in insertion order.
 */
using System.Collections.Generic;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay
{
    public class PositionStates
    {
        /// <summary>
        /// Six points; the last two, (1024, 200) and (1024, 522), also end kickGoalState.
        /// </summary>
        public List<Vector2D> movePosState;
        public List<Vector2D> kickGoalState;
        public List<Vector2D> positionState;
        public List<Vector2D> foulState;
        public List<Vector2D> playFoulState;

        public PositionStates()
        {
            movePosState = new List<Vector2D>();
            movePosState.Add(new Vector2D(177, 309, 2));
            movePosState.Add(new Vector2D(177, 470, 2));
            movePosState.Add(new Vector2D(550, 410, 2));
            movePosState.Add(new Vector2D(728, 522, 2));
            movePosState.Add(new Vector2D(1024, 200, 2));
            movePosState.Add(new Vector2D(1024, 522, 2));

            kickGoalState = new List<Vector2D>();
            // Offsets are applied inline: 309 - 20 = 289, 470 - 20 = 450 and 552 - 30 = 522; eight
            // points in all.
            kickGoalState.Add(new Vector2D(177, 309 - 20, 2));
            kickGoalState.Add(new Vector2D(177, 470 - 20, 2));
            kickGoalState.Add(new Vector2D(337, 376, 2));
            kickGoalState.Add(new Vector2D(540, 373, 2));
            kickGoalState.Add(new Vector2D(728, 200, 2));
            kickGoalState.Add(new Vector2D(728, 552 -30, 2));
            kickGoalState.Add(new Vector2D(1024, 200, 2));
            kickGoalState.Add(new Vector2D(1024, 552 -30, 2));

            // Two groups of three at y 715, spaced 100 apart: 123 to 323 and 896 to 1096.
            positionState = new List<Vector2D>();
            positionState.Add(new Vector2D(123, 715, 2));
            positionState.Add(new Vector2D(223, 715, 2));
            positionState.Add(new Vector2D(323, 715, 2));

            positionState.Add(new Vector2D(896, 715, 2));
            positionState.Add(new Vector2D(996, 715, 2));
            positionState.Add(new Vector2D(1096, 715, 2));

            foulState = new List<Vector2D>();
            foulState.Add(new Vector2D(167, 254, 2));
            foulState.Add(new Vector2D(470, 250, 2));
            foulState.Add(new Vector2D(710, 460, 2));
            // 213 - 20 gives a y of 193.
            foulState.Add(new Vector2D(720, 213 - 20, 2));
            foulState.Add(new Vector2D(932, 459, 2));
            foulState.Add(new Vector2D(1096, 590 , 2));

            // Same x pattern as positionState but 10 lower (715 + 10 = 725), with (710, 460) from
            // foulState between the groups and an extra 796 on the right, eight points in all.
            playFoulState = new List<Vector2D>();

            playFoulState.Add(new Vector2D(123, 715+ 10, 2));
            playFoulState.Add(new Vector2D(223, 715+10, 2));
            playFoulState.Add(new Vector2D(323, 715+10, 2));

            playFoulState.Add(new Vector2D(710, 460, 2));

            playFoulState.Add(new Vector2D(796, 725, 2));
            playFoulState.Add(new Vector2D(896, 725, 2));
            playFoulState.Add(new Vector2D(996, 725, 2));
            playFoulState.Add(new Vector2D(1096, 725, 2));
        }

    }
}
