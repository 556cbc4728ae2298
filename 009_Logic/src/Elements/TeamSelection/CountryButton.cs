/*
 * A selectable country entry on the team-selection scene. It has a background with three images, a
 * label, and hidden player-marker, map-dot, flag and glow sprites that appear while the entry is
 * selected. Every Update sets their visibility from IsSelected. When the entry's country equals
 * player one's SelectedCountry, Update locks the entry and shows the marker and the locked
 * background. Click tells the parent scene to uncheck all entries and record this country, then
 * toggles IsSelected.
 */
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection
{
    public class CountryButton : UpdateableElement
    {
        /// <summary>
        /// Update clears this when player one has already picked this country, and Click then does
        /// nothing.
        /// </summary>
        private bool _canClick = true;
        private string _player1Resource = "03-002-03-032";
        private ButtonSoccerConstants.Countries _country;
        private TeamSelectionScene _parent;
        public bool IsSelected { get; set; }
        public string CurrentPlayer { get; set; }
        public string DotSprite { get; set; }
        public string FlagSprite { get; set; }
        public string GlowSprite { get; set; }
        private Sprite _backgroundSprite;
        private Sprite _player1Sprite;

        /// <summary>
        /// The player, dot, flag and glow sprites are kept only in Sprites. Update finds them again
        /// by their resource names through FindSprite.
        /// </summary>
        public CountryButton(ButtonSoccerConstants.Countries country, String text, string flagResource, string glowResource, Vector2D position, Vector2D countryDot, string player, TeamSelectionScene parent)
        {
            _country = country;
            _parent = parent;
            CurrentPlayer = player;
            SoundEffects.Add("03-002-05-008");
            var label = new Sprite(text, this);
            var background = new Sprite("03-002-03-110", this);
            // Background images are idle, selected and locked. Update switches between them by
            // resource name.
            background.Resources.Add("03-002-03-086");
            background.Resources.Add("03-002-03-191");
            background.CanAnimate = false;
            _backgroundSprite = background;
            Sprites.Add(background);
            CurrentPosition = position;

            var p1 = new Sprite(player, this);
            p1.Width = 34;
            p1.Height = 24;
            p1.IsVisible = false;
            _player1Sprite = new Sprite(_player1Resource, this);
            _player1Sprite.Width = 34;
            _player1Sprite.Height = 24;

            // The player sprite and the overlay share a spot 124 right and 33 down from the entry.
            // The overlay draws one level higher.
            p1.CurrentPosition = new Vector2D(position.X + 124, position.Y + 33, PriorityHelper.ButtonPriority + 2);
            _player1Sprite.CurrentPosition = new Vector2D(position.X + 124, position.Y + 33, PriorityHelper.ButtonPriority + 3);

            DotSprite = "03-002-03-109";
            var dot = new Sprite(DotSprite, this);
            dot.Width = 18;
            dot.Height = 17;
            dot.CurrentPosition = countryDot;
            dot.IsVisible = false;
            Sprites.Add(dot);

            Width = 142;
            Height = 54;      
            FlagSprite = flagResource;
            var flag = new Sprite(flagResource, this);
            // The flag and glow use fixed coordinates rather than the entry's position, so every
            // entry shows its flag in the same place.
            flag.CurrentPosition = new Vector2D(111, 193);
            flag.Width = 344;
            flag.Height = 344;
            flag.IsVisible = false;
            Sprites.Add(flag);

            GlowSprite = glowResource;
            var glow = new Sprite(glowResource, this);
            glow.Width = 650;
            glow.Height = 606;
            glow.CurrentPosition = new Vector2D(-50, 202);
            glow.IsVisible = false;
            Sprites.Add(glow);

            label.CurrentPosition = new Vector2D(CurrentPosition.X, CurrentPosition.Y, PriorityHelper.ButtonPriority);
            _player1Sprite.IsVisible = false;

            Sprites.Add(p1);
            Sprites.Add(_player1Sprite);
            Sprites.Add(label);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Runs every frame, so selection changes made by Click or by the parent appear on the
            // next update.
            FindSprite(CurrentPlayer).IsVisible = IsSelected;
            FindSprite(DotSprite).IsVisible = IsSelected;
            FindSprite(FlagSprite).IsVisible = IsSelected;
            FindSprite(GlowSprite).IsVisible = IsSelected;

            // Players[0] is cast to ButtonSoccerPlayer. A locked country shows the third
            // background whatever the value of IsSelected.
            if (_country == ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry)
            {
                _canClick = false;
                _backgroundSprite.CurrentResource = "03-002-03-191";
                _player1Sprite.IsVisible = true;
            }
            else
            {
                _player1Sprite.IsVisible = false;
                _canClick = true;
                if (IsSelected)
                {
                    _backgroundSprite.CurrentResource = "03-002-03-086";
                    
                }
                else
                {
                    _backgroundSprite.CurrentResource = "03-002-03-110";
                    
                }

            }


        }

        /// <summary>
        /// Clicks are ignored while the entry is locked. Otherwise the parent's UncheckAll runs
        /// first, then this entry records its country and flips IsSelected.
        /// </summary>
        public override void Click(Vector2D position)
        {
            if (_canClick)
            {
                base.Click(position);
                _parent.UncheckAll();
                _parent.SelectedCountry = _country;
                IsSelected = !IsSelected;
            }
        }

    }
}
