/*
 * Shows a five-step power gauge as five sprites, one per stage, and UpdateStatus reveals at most
 * one of them at a time. Aiming code sets Stage and then calls UpdateStatus with a position;
 * UpdateStatus hides every sprite, moves the element there and reveals only the sprite for the
 * current stage. AllOff is also called on its own to hide the whole gauge.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class PowerIndicator: Element
    {
        private Sprite _s1;
        private Sprite _s2;
        private Sprite _s3;
        private Sprite _s4;
        private Sprite _s5;

        public StagePower Stage { get; set; }

        public PowerIndicator()
        {
            _s1 = new Sprite("03-002-03-085-001", this);
            _s2 = new Sprite("03-002-03-085-002", this);
            _s3 = new Sprite("03-002-03-085-003", this);
            _s4 = new Sprite("03-002-03-085-004", this);
            _s5 = new Sprite("03-002-03-085-005", this);

            Sprites.Add(_s1);
            Sprites.Add(_s2);
            Sprites.Add(_s3);
            Sprites.Add(_s4);
            Sprites.Add(_s5);

            // Size of the whole gauge; PlayerButton uses half of Height as a rotation pivot.
            Width = 188;
            Height = 71;


        }

        public void UpdateStatus(Vector2D pos)
        {
            AllOff();

            // Z is fixed at 1, whatever Z the given position carries.
            CurrentPosition = new Vector2D(pos.X, pos.Y, 1);

            if (Stage == StagePower.stage1)
            {                
                _s1.IsVisible = true;
            }
            else if (Stage == StagePower.stage2)
            {
                _s2.IsVisible = true;
            }
            else if (Stage == StagePower.stage3)
            {
                _s3.IsVisible = true;
            }
            else if (Stage == StagePower.stage4)
            {
                _s4.IsVisible = true;                
            }
            else if (Stage == StagePower.stage5)
            {
                _s5.IsVisible = true;                
           }
            else
            {
                // StagePower.off, or any value not listed above, leaves all five sprites hidden.
                AllOff();
            }
        }

        public void AllOff()
        {
            _s1.IsVisible = false;
            _s2.IsVisible = false;
            _s3.IsVisible = false;
            _s4.IsVisible = false;
            _s5.IsVisible = false;
        }

    }
}
