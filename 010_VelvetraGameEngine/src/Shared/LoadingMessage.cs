/*
 * Keeps one full-screen loading element, built on the first Show and reused after that. Each call
 * adds it to, or removes it from, whichever scene is active at that moment.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// The loading picture (Controller.LoadingResource) over the active scene while something loads.
    /// </summary>
    public static class LoadingMessage
    {
        private static Element _loading;

        public static void Show()
        {
            if (_loading == null)
            {
                _loading = new Element();
                // It spans the whole default game size at z 31 (BackgroundNoScrollPriority + 1).
                _loading.Sprites.Add(new Sprite(Controller.Instance.LoadingResource, _loading)
                {
                    Width = GameConstants.DefaultGameWidth,
                    Height = GameConstants.DefaultGameHeight,
                    CurrentPosition = new Vector2D(0, 0, PriorityHelper.BackgroundNoScrollPriority + 1)
                });
            }
            // This check means that repeated Show calls on the same scene add the element only
            // once.
            if (!Controller.Instance.ActiveScene.Elements.Contains(_loading))
            {
                Controller.Instance.ActiveScene.Elements.Add(_loading);
            }
        }

        public static void Hide()
        {
            Controller.Instance.ActiveScene.Elements.Remove(_loading);
        }
    }
}
