/*
 * Button that starts the book in read-it-myself mode: clicking mutes narration, sets the active
 * page scene's navigation option and moves to page 1.
 */
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class ReadItMyself : UpdateableElement
    {
        private Sprite _sprite;

        public ReadItMyself(Sprite sprite)
        {
            _sprite = sprite;
            Sprites.Add(_sprite);
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            // The casts that follow throw InvalidCastException unless the active scene is a
            // PageContainerScene.
            ManagerHelper.Audio.IsSpeechMuted = true;

            ((PageContainerScene) Controller.Instance.ActiveScene).NavigationOption = NavigationOptions.READ_IT_MYSELF;
            ((PageContainerScene)Controller.Instance.ActiveScene).MoveToPage(1);
        }
    }
}
