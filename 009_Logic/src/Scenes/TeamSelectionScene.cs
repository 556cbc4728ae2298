/*
 * Lays out a four-by-four grid of sixteen country buttons for one player's team choice. Each
 * button is fed that country's static text, flag, reflector and world-dot data plus a resource
 * chosen by player number. The buttons are added to Elements and registered for update. Every
 * Update, NonCheck scans Elements for a selected CountryButton and the EmptyButton is hidden once
 * one is found; NonCheck also latches Selected to true. UncheckAll clears every country's
 * selection. The GoButton gets this scene, and back returns to a new MainScene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Countries;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class TeamSelectionScene : Scene
    {
        /// <summary>
        /// These are pixel layout values. Column c and row r, each from 0 to 3, sit at (FIRST_WIDTH
        /// + c*WIDTH_DIF, FIRST_HEIGHT + r*HEIGHT_DIF). Netherlands at c=3, r=2 lands at (1058,
        /// 526).
        /// </summary>
        private const int FIRST_HEIGHT = 390;
        private const int FIRST_WIDTH = 587;
        private const int HEIGHT_DIF = 68;
        private const int WIDTH_DIF = 157;
        
        public ButtonSoccerConstants.Countries SelectedCountry { get; set; }

        
        /// <summary>
        /// It is kept as a field so Update can set its visibility every frame.
        /// </summary>
        private EmptyButton _emptyButton;
        
        /// <summary>
        /// NonCheck sets this to true the first time it finds a selected country. Only construction
        /// sets it false, and neither UncheckAll nor a later empty scan clears it.
        /// </summary>
        public bool Selected { get; set; }
        
        /// <summary>
        /// A currentPlayer of 1 gets its own music and button resource. Any other value, such as 0
        /// or 2, gets the other resource and leaves MusicResource unassigned here.
        /// </summary>
        public TeamSelectionScene(int currentPlayer) : base()
        {
            IsAppBarEnabled = true;
            
            Background = "03-002-02-003";

            if (currentPlayer == 1)
                MusicResource = "03-002-04-002";

            // The empty value is always replaced, because one branch below or the other assigns
            // it.
            String resource= String.Empty;

            if (currentPlayer == 1)
            {
                resource = "03-002-03-032";
            }
            else
            {
                resource = "03-002-03-033";

            }

            // First row, r=0. Each button takes the enum value, the country's static display data,
            // its grid position, the shared resource and this scene. Brazil sits at c=0, giving
            // (587, 390).
            CountryButton brazil = new CountryButton(ButtonSoccerConstants.Countries.Brazil,
                       Brazil.Text, Brazil.RoundFlag, Brazil.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH, FIRST_HEIGHT), Brazil.WorldDot, resource, this);

            CountryButton argentina = new CountryButton(ButtonSoccerConstants.Countries.Argentina, 
                      Argentina.Text, Argentina.RoundFlag, Argentina.ButtonUnderReflector,
                      new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT), Argentina.WorldDot, resource, this);

            CountryButton usa = new CountryButton(ButtonSoccerConstants.Countries.USA,
                       USA.Text, USA.RoundFlag, USA.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF*2), FIRST_HEIGHT), USA.WorldDot, resource, this);

            CountryButton italy = new CountryButton(ButtonSoccerConstants.Countries.Italy,
                       Italy.Text, Italy.RoundFlag, Italy.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 3), FIRST_HEIGHT), Italy.WorldDot, resource, this);

            // Adding the buttons to Elements is what lets UncheckAll and NonCheck find them.
            // Registering them for update is a separate step.
            Elements.Add(brazil);
            Elements.Add(argentina);
            Elements.Add(usa);
            Elements.Add(italy);

            RegisterForUpdate(brazil);
            RegisterForUpdate(argentina);
            RegisterForUpdate(usa);
            RegisterForUpdate(italy);



            // ----------------- Second row ---------------------

            CountryButton france = new CountryButton(ButtonSoccerConstants.Countries.France,
                France.Text, France.RoundFlag, France.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH, FIRST_HEIGHT + HEIGHT_DIF), France.WorldDot, resource, this);

            // Second row, r=1, so y = 390 + 68 = 458. Spain at c=1 gets x = 587 + 157 = 744.
            CountryButton spain = new CountryButton(ButtonSoccerConstants.Countries.Spain,
                       Spain.Text, Spain.RoundFlag, Spain.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT + HEIGHT_DIF), Spain.WorldDot, resource, this);

            CountryButton mexico = new CountryButton(ButtonSoccerConstants.Countries.Mexico,
                       Mexico.Text, Mexico.RoundFlag, Mexico.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 2), FIRST_HEIGHT + HEIGHT_DIF), Mexico.WorldDot, resource, this);

            CountryButton japan = new CountryButton(ButtonSoccerConstants.Countries.Japain,
                       Japain.Text, Japain.RoundFlag, Japain.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 3), FIRST_HEIGHT + HEIGHT_DIF), Japain.WorldDot, resource, this);

            Elements.Add(france);
            Elements.Add(spain);
            Elements.Add(mexico);
            Elements.Add(japan);

            RegisterForUpdate(france);
            RegisterForUpdate(spain);
            RegisterForUpdate(mexico);
            RegisterForUpdate(japan);


            // ------------- Third row --------------


            CountryButton germany = new CountryButton(ButtonSoccerConstants.Countries.Germany,
                      Germany.Text, Germany.RoundFlag, Germany.ButtonUnderReflector,
                      new Vector2D(FIRST_WIDTH, FIRST_HEIGHT + (HEIGHT_DIF * 2)), Germany.WorldDot, resource, this);

            CountryButton england = new CountryButton(ButtonSoccerConstants.Countries.England,
                       England.Text, England.RoundFlag, England.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT + (HEIGHT_DIF * 2)), England.WorldDot, resource, this);

            // Third row, r=2. Portugal at c=2 gets (587 + 314, 390 + 136) = (901, 526).
            CountryButton portugal = new CountryButton(ButtonSoccerConstants.Countries.Portugal,
                       Portugal.Text, Portugal.RoundFlag, Portugal.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 2), FIRST_HEIGHT + (HEIGHT_DIF * 2)), Portugal.WorldDot, resource, this);

            CountryButton netherlands = new CountryButton(ButtonSoccerConstants.Countries.Netherlands,
                       Netherlands.Text, Netherlands.RoundFlag, Netherlands.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 3), FIRST_HEIGHT + (HEIGHT_DIF * 2)), Netherlands.WorldDot, resource, this);

            Elements.Add(germany);
            Elements.Add(england);
            Elements.Add(portugal);
            Elements.Add(netherlands);

            RegisterForUpdate(germany);
            RegisterForUpdate(england);
            RegisterForUpdate(portugal);
            RegisterForUpdate(netherlands);


            // ----------------- Fours row ---------------------

            CountryButton nigeria = new CountryButton(ButtonSoccerConstants.Countries.Nigeria, 
                Nigeria.Text, Nigeria.RoundFlag, Nigeria.ButtonUnderReflector,
                new Vector2D(FIRST_WIDTH, FIRST_HEIGHT + (HEIGHT_DIF * 3)), Nigeria.WorldDot, resource, this);

            CountryButton cameroon = new CountryButton(ButtonSoccerConstants.Countries.Cameroon,
                       Cameroon.Text, Cameroon.RoundFlag, Cameroon.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + WIDTH_DIF, FIRST_HEIGHT + (HEIGHT_DIF * 3)), Cameroon.WorldDot, resource, this);

            CountryButton russia = new CountryButton(ButtonSoccerConstants.Countries.Russia,
                       Russia.Text, Russia.RoundFlag, Russia.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 2), FIRST_HEIGHT + (HEIGHT_DIF * 3)), Russia.WorldDot, resource, this);

            // Fourth row, r=3. Uruguay is the last cell at (1058, 594).
            CountryButton uruguay = new CountryButton(ButtonSoccerConstants.Countries.Uruguay,
                       Uruguay.Text, Uruguay.RoundFlag, Uruguay.ButtonUnderReflector,
                       new Vector2D(FIRST_WIDTH + (WIDTH_DIF * 3), FIRST_HEIGHT + (HEIGHT_DIF * 3)), Uruguay.WorldDot, resource, this);

            Elements.Add(nigeria);
            Elements.Add(cameroon);
            Elements.Add(russia);
            Elements.Add(uruguay);

            RegisterForUpdate(nigeria);
            RegisterForUpdate(cameroon);
            RegisterForUpdate(russia);
            RegisterForUpdate(uruguay);

            // It is added to Elements only. Its visibility is not fixed here, because Update sets
            // it each frame from NonCheck.
            _emptyButton = new EmptyButton();
            Elements.Add(_emptyButton);

            // The button is given this scene rather than a selected country.
            Elements.Add(new GoButton(this));

            GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";
            // Selected is set last so the scene always starts with no team recorded as chosen.
            Selected = false;

        }

        /// <summary>
        /// This clears IsSelected only on elements whose runtime type is exactly CountryButton. A
        /// subclass of CountryButton would fail the Equals check and be skipped. Selected is left
        /// unchanged.
        /// </summary>
        public void UncheckAll()
        {
            
            foreach (Object unknown in Elements)
            {
                if (unknown.GetType().Equals(typeof(CountryButton)))
                {
                    CountryButton country = (CountryButton)unknown;
                    country.IsSelected = false;
                }
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Just after UncheckAll, NonCheck returns false and the EmptyButton becomes visible.
            // Once any country is selected, it is hidden again on the next Update.
            _emptyButton.Visible = !NonCheck();
        }

        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            Controller.Instance.ChangeScene(new MainScene());
        }

        /// <summary>
        /// Returns true at the first selected CountryButton in Elements order and stops scanning
        /// there. It returns false when none is selected or Elements holds no CountryButton.
        /// </summary>
        public bool NonCheck()
        {
            foreach (Object unknown in Elements)
            {
                if (unknown.GetType().Equals(typeof(CountryButton)))
                {
                    CountryButton country = (CountryButton)unknown;
                    if (country.IsSelected)
                    {
                        Selected = true;
                        return true;
                    }
                }
            }
            // Reaching this point leaves Selected at its previous value, so an earlier true is not
            // undone.
            return false;
        }

    }
}
