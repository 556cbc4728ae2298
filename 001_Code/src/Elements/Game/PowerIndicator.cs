/*
 * Draws a shot-power gauge as five stacked sprites, one per power stage, with at most one visible
 * at a time. The caller sets Stage first and then calls UpdateStatus with a position. AllOff hides
 * every sprite, which is how the gauge is cleared after a shot or when the pointer is too close to
 * the piece.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class PowerIndicator : Element
    {
        private Sprite s1, s2, s3, s4, s5;
        public StagePower Stage { get; set; }

        public PowerIndicator()
        {
            this.s1 = new Sprite("03-002-03-085-001", this);
            this.s2 = new Sprite("03-002-03-085-002", this);
            this.s3 = new Sprite("03-002-03-085-003", this);
            this.s4 = new Sprite("03-002-03-085-004", this);
            this.s5 = new Sprite("03-002-03-085-005", this);

            Sprites.Add(this.s1);
            Sprites.Add(this.s2);
            Sprites.Add(this.s3);
            Sprites.Add(this.s4);
            Sprites.Add(this.s5);

            Width = 188;
            Height = 71;
        }

        public void UpdateStatus(Vector2D pos)
        {
            // Hiding everything first stops the previous stage's sprite from staying lit when the
            // stage drops, e.g. going from stage3 back to stage1.
            this.AllOff();
            CurrentPosition = new Vector2D(pos.X, pos.Y, 1);
            if (Stage == StagePower.stage1)
            {
                s1.IsVisible = true;
            }
            else if (Stage == StagePower.stage2)
            {
                s2.IsVisible = true;
            }
            else if (Stage == StagePower.stage3)
            {
                s3.IsVisible = true;
            }
            else if (Stage == StagePower.stage4)
            {
                s4.IsVisible = true;
            }
            else if (Stage == StagePower.stage5)
            {
                s5.IsVisible = true;
            }
            else
            {
                // Reached for StagePower.off or any other value: the gauge is still moved to pos
                // but stays blank.
                this.AllOff();
            }
        }

        public void AllOff()
        {
            s1.IsVisible = false;
            s2.IsVisible = false;
            s3.IsVisible = false;
            s4.IsVisible = false;
            s5.IsVisible = false;
        }
    }
}
