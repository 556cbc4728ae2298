/*
 * Runs the coin toss that picks which player starts a match. The constructor adds a title sprite,
 * two coin buttons and two winner messages, and registers the buttons and messages for updates.
 * While a clicked coin stays clicked, Update hides the other coin, blocks both, adds the frame
 * time to _timeRandom and calls CalculateRandom. That method draws the result once more than five
 * seconds have passed, or earlier once WarnElementsOfClick has set _click. The result is shown
 * through one winner message and stored in ButtonSoccerConstants.ID_PLAYER_START.
 */
using System;
using Velvetra.Game.ButtonSoccer.Logic.Elements.HeadsOrTails;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class HeadsOrTailsScene : Scene
    {
        private CoinButton _heads;
        private CoinButton _tails;

        private WinnerMessage _player1;
        private WinnerMessage _player2;

        private Random random;
        /// <summary>
        /// Seconds added up since a coin was clicked; it grows only while that coin's Clicked flag
        /// stays set.
        /// </summary>
        private double _timeRandom;
        /// <summary>
        /// Set by a second click during the toss, so the draw happens before the five seconds run
        /// out.
        /// </summary>
        private bool _click;

        private int headOrTailTextHeight;

        public HeadsOrTailsScene()
        {
            IsAppBarEnabled = true;
            Background = "03-002-02-010";
            Width = 960;
            Height = 640;
            headOrTailTextHeight = 30;
            CurrentPosition = new Vector2D(0, 0);

            AddTitle();
            AddHeadsTails();
            _player1 = new WinnerMessage("player1");
            _player2 = new WinnerMessage("player2");

            Elements.Add(_player1);
            Elements.Add(_player2);

            RegisterForUpdate(_player1);
            RegisterForUpdate(_player2);
            _click = false;
            random = new Random();
            GameConstants.ShareText = "I'm playing IXRONOR Button Soccer #pelrinix ";
        }

        private void AddHeadsTails()
        {
            _heads = new CoinButton("heads");
            _tails = new CoinButton("tails");
            Elements.Add(_heads);
            Elements.Add(_tails);
            RegisterForUpdate(_heads);
            RegisterForUpdate(_tails);


        }

        private void AddTitle()
        {
            Sprite title = new Sprite("03-002-03-157", this);
            title.Width = 335;
            title.Height = 70;
            // Centres the title across the scene's width, with headOrTailTextHeight as its top
            // offset.
            title.CurrentPosition = new Vector2D((Width / 2) - (title.Width / 2), headOrTailTextHeight,2);
            Sprites.Add(title);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            
            if (_heads.Clicked)
            {
                _heads.Animate = true;
                _tails.Visible = false;
                _heads.Blocked = true;
                _tails.Blocked = true;
                // CalculateRandom clears Clicked once it draws, so this timer stops growing after
                // the toss is decided.
                _timeRandom += elapsed.TotalSeconds;

                CalculateRandom(_heads);
            }
            else if (_tails.Clicked)
            {
                _tails.Animate = true;
                _heads.Visible=false;
                _heads.Blocked = true;
                _tails.Blocked = true;
                _timeRandom += elapsed.TotalSeconds;
                CalculateRandom(_tails);
            }

            
        }

        private void CalculateRandom(CoinButton coin)
        {
            //Si no se ha ganado sigue si eligiendo si gana heads or tails
            if (!_player1.Visible && !_player2.Visible)
            {
                //Si ha pasado más d 5 seg o ya lo  han forzado a click
                if (_timeRandom > 5 || (_click && _timeRandom < 5))
                {
                    // Next with bounds 0 and 2 returns 0 or 1, which gives each player an even
                    // chance.
                    int num = random.Next(0, 2);

                    // On 0, player 1 starts and the coin the player picked is shown as the result.
                    if (num == 0)
                    {

                        coin.Animate = false;
                        coin.ImSelected = true;
                        coin.Clicked = false;
                        ButtonSoccerConstants.ID_PLAYER_START = 1;
                        _player1.Visible = true;


                    }
                    else
                    {
                        _player2.Visible = true;
                        coin.Animate = false;
                        // On 1, player 2 starts and the other face is shown as the result, so
                        // heads picked shows tails.
                        if (coin.Selected.Equals("heads"))
                        {
                            _tails.ImSelected = true;
                        }
                        else
                        {
                            _heads.ImSelected = true;
                        }
                        coin.Clicked = false;
                        ButtonSoccerConstants.ID_PLAYER_START = 2;
                    }
                }
            }
        }

        public override void WarnElementsOfClick(Vector2D position)
        {
            base.WarnElementsOfClick(position);
            // The click that picks a coin comes while _timeRandom is still 0, so it can't set
            // _click. Only a click more than one second into the toss counts.
            if (!_click && _timeRandom > 1)
            {
                if (_heads.Clicked || _tails.Clicked)
                {
                    _click = true;
                }
            }
        }

    }
}
