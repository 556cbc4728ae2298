/*
 * One country entry for the team selection scene. It shows a background, a title image and two
 * player markers, plus a map dot, a flag and a glow that appear only while the entry is selected.
 * Update recomputes visibility and the background from IsSelected and from the first controller
 * player's SelectedCountry. A country already held by that player cannot be clicked. Click passes
 * the choice to the parent scene and toggles IsSelected.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine;


namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection
{
    public class CountryButton : UpdateableElement
    {
        public bool IsSelected { get; set; }

        public string CurrentPlayer { get; set; }

        /// <summary>
        /// Only Update sets this, so it stays true until the first Update runs.
        /// </summary>
        private bool _canClick = true;

        private ButtonSoccerConstants.Countries _country;

        private Scenes.TeamSelectionScene _parent;

        private Sprite _backgroundSprite;
        private Sprite _player1Sprite;

        private string _player1Resource = "03-002-03-032";

        public string DotSprite { get; set; }

        public string FlagSprite { get; set; }

        public string GlowSprite { get; set; }

        private string _text;

        public CountryButton(ButtonSoccerConstants.Countries country, string text, string flagResource, string glowResource, Vector2D position, Vector2D countryDot, string player, Scenes.TeamSelectionScene parent)
        {
            _text = text;
            _country = country;
            _parent = parent;
            this.CurrentPlayer = player;

            base.SoundEffects.Add("03-002-05-008");
            
            Sprite spriteTitle = new Sprite(text, this);
            // The background holds three resources and does not animate. Update picks
            // 03-002-03-110 when unselected, 03-002-03-086 when selected, and 03-002-03-191 when
            // the first player holds this country.
            Sprite spriteBack = new Sprite("03-002-03-110", this);
            spriteBack.Resources.Add("03-002-03-086");
            spriteBack.Resources.Add("03-002-03-191");
            spriteBack.CanAnimate = false;
            _backgroundSprite = spriteBack;

            base.Sprites.Add(spriteBack);
            base.CurrentPosition = position;
            Sprite spritePlayer = new Sprite(player, this);
            spritePlayer.Width = 34;
            spritePlayer.Height = 24;
            spritePlayer.IsVisible = false;
           
            this._player1Sprite = new Sprite(_player1Resource, this);
            _player1Sprite.Width = 34;
            _player1Sprite.Height = 24;

            // Both markers share one spot, 200 right of and 33 below the button position at Z 3.
            spritePlayer.CurrentPosition = new Vector2D(position.X + 200, position.Y +33, 3);
            _player1Sprite.CurrentPosition = new Vector2D(position.X + 200, position.Y + 33, 3);

            

            base.Width = 246;
            base.Height = 68;
            this.DotSprite = "03-002-03-109";
            Sprite countryDotSprite = new Sprite(this.DotSprite, this);
            countryDotSprite.Width = 18;
            countryDotSprite.Height = 17;
            countryDotSprite.CurrentPosition = new Vector2D(countryDot.X, countryDot.Y, 5);
            countryDotSprite.IsVisible = false;
            base.Sprites.Add(countryDotSprite);

            FlagSprite = flagResource;
            Sprite flagSprite = new Sprite(flagResource, this);
            // The flag and glow use fixed positions that do not depend on the button, so every
            // button's flag and glow cover the same area.
            flagSprite.CurrentPosition = new Vector2D(35, 90);
            flagSprite.Width = 344;
            flagSprite.Height = 344;
            flagSprite.IsVisible = false;
            base.Sprites.Add(flagSprite);

            GlowSprite = glowResource;
            Sprite glowSprite = new Sprite(glowResource, this);
            glowSprite.Width = 531;
            glowSprite.Height = 495;
            glowSprite.CurrentPosition = new Vector2D(-60, 60);
            glowSprite.IsVisible = false;
            base.Sprites.Add(glowSprite);


            spriteTitle.Width = 179;
            spriteTitle.Height = 26;
            spriteTitle.CurrentPosition = new Vector2D(base.CurrentPosition.X + (spriteTitle.Width / 5), base.CurrentPosition.Y + 26, 1);

            _player1Sprite.IsVisible = false;

            base.Sprites.Add(spritePlayer);
            base.Sprites.Add(_player1Sprite);
            base.Sprites.Add(spriteTitle);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // These lookups use the same strings the sprites were built from, so they find the
            // selection-only sprites created in the constructor.
            this.FindSprite(this.CurrentPlayer).IsVisible = this.IsSelected;
            this.FindSprite(DotSprite).IsVisible = this.IsSelected;
            this.FindSprite(FlagSprite).IsVisible = this.IsSelected;
            this.FindSprite(GlowSprite).IsVisible = this.IsSelected;

            // The cast needs Players[0] to be a ButtonSoccerPlayer; PlayButton and
            // MultiPlayerButton add such players before opening TeamSelectionScene. If the first
            // player holds this country, the taken background and player-one marker show whatever
            // IsSelected is, while the dot, flag and glow still follow IsSelected.
            if (_country == ((ButtonSoccerPlayer)Engine.Shared.Controller.Instance.Players[0]).SelectedCountry)
            {
                _canClick = false;
                _backgroundSprite.CurrentResource = "03-002-03-191";
                _player1Sprite.IsVisible = true;
            }
            else
            {
                _player1Sprite.IsVisible = false; 
                _canClick = true;
                if (this.IsSelected)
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
        /// Clicks are ignored while the country is taken. Otherwise UncheckAll runs before the
        /// toggle, so the toggle acts on whatever state it leaves. The parent's SelectedCountry is
        /// set to this country even when the toggle turns selection off.
        /// </summary>
        public override void Click(Vector2D position)
        {
            if (_canClick)
            {
                // One title resource also plays a second sound before the normal click handling.
                if (_text == "03-002-03-039")
                {
                    ManagerHelper.Audio.Play(new Sound("03-002-05-009"));
                }

                base.Click(position);
                this._parent.UncheckAll();
                this._parent.SelectedCountry = this._country;             
                this.IsSelected = !this.IsSelected;               
            }
            
        }
    }
}
