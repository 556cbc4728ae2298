using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    /// <summary>
    /// Botao de menu do jogo
    /// </summary>
    public class ButtonMenu : Element
    {
        /// <summary>
        /// Inicializa uma nova instancia da classe ButonMenu.
        /// </summary>
        public ButtonMenu()
        {
            Sprites.Add(new Sprite("03-002-03-167", this));

            Width = 307;
            Height = 67;
            // X centres the 307-wide button: (DefaultGameWidth - 307) / 2. Y is 560 and Z is 4.
            CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - Width) / 2, 560, 4);

            SoundEffects.Add("03-002-05-008");
        }

        /// <summary>
        /// Trata o evento de click dos mouse
        /// </summary>
        /// <param name="position">Posição atual do mouse</param>
        public override void Click(Vector2D position)
        {
           
            base.Click(position);
            // The click sound is started and the music stopped before the scene is replaced by the
            // main menu.
            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            ManagerHelper.Audio.StopMusic();
            

            //Mudando para a cena do menu.
            Controller.Instance.ChangeScene(new MainScene());
        }
    }
}
