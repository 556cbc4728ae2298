/*
 * Lets a player pick a team from eight country buttons laid out in two columns of four rows, then
 * continue with a GoButton. The player index chooses the asset handed to every button and whether
 * menu music is set. Each Update hides or shows the empty button depending on whether any
 * CountryButton is selected. NonCheck also latches Selected to true, and UncheckAll clears every
 * selection. Back returns to a new MainScene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Countries;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.PelriNix.Logic.WindowsStore.Countries;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class TeamSelectionScene : Scene
    {
        /// <summary>
        /// Grid origin: the left column sits at x = 435 and the top row at y = 320.
        /// </summary>
        private const int FIRST_WIDTH = 435;
        private const int FIRST_HEIGHT = 320;

        /// <summary>
        /// Column and row spacing. The right column is at 435 + 270 = 705, and the rows are at y =
        /// 320, 394, 468 and 542.
        /// </summary>
        private const int WIDTH_DIF = 270;
        private const int HEIGHT_DIF = 74;

        public ButtonSoccerConstants.Countries SelectedCountry
        {
            get;
            set;
        }

        private EmptyButton _emptyButton;

        /// <summary>
        /// Set to false in the constructor; after that only NonCheck sets it, and only ever to
        /// true.
        /// </summary>
        public Boolean Selected { get; set; }

        /// <summary>
        /// Metodo de inicialização da cena
        /// </summary>
        public TeamSelectionScene(Int32 currentPlayer)
        {
            IsAppBarEnabled = true;

            Background = "03-002-02-003";

            // Only player 0 sets MusicResource here; for any other index it is left unset by this
            // constructor.
            if (currentPlayer == 0)
                MusicResource = "03-002-04-002";

            String resource = String.Empty;

            // Player 1 gets one asset, and any other index, 0 included, gets the other; every
            // button receives the same value.
            if (currentPlayer == 1)
                resource = "03-002-03-032";
            else
                resource = "03-002-03-033";

            // Brazil is in the right column, top row, at (705, 320).
            var brazil = new CountryButton(ButtonSoccerConstants.Countries.Brazil,
                    Countries.Brazil.Text,
                    Countries.Brazil.RoundFlag,
                    Countries.Brazil.ButtonUnderReflector,
                    new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT), Countries.Brazil.WorldDot, resource, this);

            // Spain is in the right column, third row, at (705, 468).
            var spain = new CountryButton(ButtonSoccerConstants.Countries.Spain, 
                Countries.Spain.Text,
                Countries.Spain.RoundFlag,
                Countries.Spain.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT + (HEIGHT_DIF * 2)), Countries.Spain.WorldDot, resource, this);

            // Japain is in the left column, second row, at (435, 394).
            var japain = new CountryButton(ButtonSoccerConstants.Countries.Japain, 
                Countries.Japain.Text,
                Countries.Japain.RoundFlag,
                Countries.Japain.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH, FIRST_HEIGHT + HEIGHT_DIF), Countries.Japain.WorldDot, resource, this);

            var mexico = new CountryButton(ButtonSoccerConstants.Countries.Mexico, 
                Countries.Mexico.Text,
                Countries.Mexico.RoundFlag,
                Countries.Mexico.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT + HEIGHT_DIF), Countries.Mexico.WorldDot, resource, this);

            var uruguay = new CountryButton(ButtonSoccerConstants.Countries.Uruguay, 
                Countries.Uruguay.Text,
                Countries.Uruguay.RoundFlag,
                Countries.Uruguay.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH, FIRST_HEIGHT + (HEIGHT_DIF * 2)), Countries.Uruguay.WorldDot, resource, this);

            // Taiti is at the grid origin (435, 320). Its data comes from the Taiti type imported
            // by the other using directive, not from Countries.
            var taiti = new CountryButton(ButtonSoccerConstants.Countries.Taiti, 
                Taiti.Text,
                Taiti.RoundFlag,
                Taiti.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH, FIRST_HEIGHT), Taiti.WorldDot, resource, this);

            // Italy is in the left column, bottom row, at (435, 542), and Nigeria sits beside it
            // at (705, 542).
            var italy = new CountryButton(ButtonSoccerConstants.Countries.Italy, 
                Countries.Italy.Text,
                Countries.Italy.RoundFlag,
                Countries.Italy.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH, (FIRST_HEIGHT + (HEIGHT_DIF * 3))), Countries.Italy.WorldDot, resource, this);

            var nigeria = new CountryButton(ButtonSoccerConstants.Countries.Nigeria, 
                Countries.Nigeria.Text,
                Countries.Nigeria.RoundFlag,
                Countries.Nigeria.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH + WIDTH_DIF, (FIRST_HEIGHT + (HEIGHT_DIF * 3))), Countries.Nigeria.WorldDot, resource, this);

            // This order is the order in Elements, which UncheckAll and NonCheck follow. The
            // RegisterForUpdate order below differs, but each button is still registered exactly
            // once.
            Elements.Add(taiti);
            Elements.Add(brazil);
            Elements.Add(spain);
            Elements.Add(japain);
            Elements.Add(mexico);
            Elements.Add(uruguay);
            Elements.Add(italy);
            Elements.Add(nigeria);

            RegisterForUpdate(taiti);
            RegisterForUpdate(brazil);
            RegisterForUpdate(spain);
            RegisterForUpdate(italy);
            RegisterForUpdate(mexico);
            RegisterForUpdate(japain);
            RegisterForUpdate(nigeria);
            RegisterForUpdate(uruguay);

            // Kept in a field so Update can toggle its visibility. It is added to Elements but not
            // registered for updates.
            _emptyButton = new EmptyButton();

            Elements.Add(_emptyButton);

            // The GoButton receives this scene, so it can read the scene's state.
            Elements.Add(new GoButton(this));


            GameConstants.ShareText = String.Format("I'm playing IXRONOR Button Soccer #pelrinix ");

            Selected = false;
        }

        /// <summary>
        /// Clears the selection on every element whose runtime type is exactly CountryButton; a
        /// subclass instance would not match this GetType check.
        /// </summary>
        public void UncheckAll()
        {
            CountryButton button;
            foreach (var item in Elements)
            {
                if (item.GetType().Equals(typeof(CountryButton)))
                {
                    button = (CountryButton)item;

                    button.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Metodo de controle do botão BACK do celular
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();

            Controller.Instance.ChangeScene(new MainScene());
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // The empty button is visible while no CountryButton is selected and hidden as soon as
            // one is.
            _emptyButton.Visible = !NonCheck();
            
        }

        /// <summary>
        /// Returns true at the first selected CountryButton in Elements order, and also sets
        /// Selected to true. It returns false when none is selected, without resetting Selected.
        /// </summary>
        public Boolean NonCheck()
        {
            CountryButton button;
            foreach (var item in Elements)
            {
                if (item.GetType().Equals(typeof(CountryButton)))
                {
                    button = (CountryButton)item;

                    if (button.IsSelected)
                    {
                        Selected = true;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
