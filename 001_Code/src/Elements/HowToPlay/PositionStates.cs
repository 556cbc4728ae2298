/*
 * Holds five fixed lists of screen coordinates, all at Z 2, with no logic of their own. Each
 * instance builds its own lists, so changing one instance's lists leaves other instances
 * unaffected. movePosState, positionState and foulState have six points each, and kickGoalState
 * and playFoulState have eight.
 */
using System.Collections.Generic;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay
{
    public class PositionStates
    {

        public List<Vector2D> movePosState = new List<Vector2D>()
        {
            new Vector2D(177, 209,2),
            new Vector2D(177, 470,2),
            new Vector2D(350, 320,2),
            new Vector2D(590, 180,2),
            new Vector2D(610, 478,2),
            new Vector2D(750, 302,2)
   
        };


        public List<Vector2D> kickGoalState = new List<Vector2D>()
        {        
            new Vector2D(177, 289,2),
            new Vector2D(177, 450,2),
            new Vector2D(337, 376,2),
            new Vector2D(540, 373,2),
            new Vector2D(728, 200,2),
            new Vector2D(728, 522,2),
            new Vector2D(1024, 200,2),
            new Vector2D(1024, 522,2)
        };


        /// <summary>
        /// These are six points on the row Y 555, in two groups of three spaced 90 apart.
        /// </summary>
        public List<Vector2D> positionState = new List<Vector2D>()
        {
            new Vector2D(100, 555,2),
            new Vector2D(190, 555,2),
            new Vector2D(280, 555,2),
            new Vector2D(590, 555,2),
            new Vector2D(680, 555,2),
            new Vector2D(770, 555,2)

        };

        public List<Vector2D> foulState = new List<Vector2D>()
        {        
            new Vector2D(167, 254,2),
            new Vector2D(470, 250,2),
            new Vector2D(710, 460,2),
            new Vector2D(720, 213,2),
            new Vector2D(932, 459,2),
            new Vector2D(1096, 590,2)
        };

        /// <summary>
        /// All but the fourth point lie on Y 725, spaced 100 apart within each group. The fourth
        /// point repeats the third point of foulState.
        /// </summary>
        public List<Vector2D> playFoulState = new List<Vector2D>()
        {        
            new Vector2D(123, 725,2),
            new Vector2D(223, 725,2),
            new Vector2D(323, 725,2),
            new Vector2D(710, 460,2),
            new Vector2D(796, 725,2),
            new Vector2D(896, 725,2),
            new Vector2D(996, 725,2),
            new Vector2D(1096, 725,2)
        };


    }
}
