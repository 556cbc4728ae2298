/*
 * Runs Button Soccer through the host for 250 frames and returns only the frame-249 dump. A
 * coroutine waits until the main menu scene is active and then runs a test action that swaps in
 * its own scene or controller. The tests check scroll lists holding an unloadable image, a scene
 * mask, and a missing controller or scene. Run itself asserts that no output line reports a
 * failure.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Xunit;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

namespace Velvetra.Apps.Tests
{
    /// <summary>GamePage run through the host with Button Soccer; once the main menu shows (frame 240) the test changes what the game shows.</summary>
    public class GamePageTests
    {
        private static string Run(Action atTheMenu)
        {
            Environment.SetEnvironmentVariable("VELVETRA_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", null);
            // The coroutine is registered before the host starts, so the action runs during the
            // run, in the first step where MainScene is the active scene.
            new MonoBehaviour().StartCoroutine(AtTheMenu(atTheMenu));
            StringWriter output = new StringWriter();
            UnityPlayer.Host.Run("ButtonSoccer", new string[0], 250, new[] { 249 }, output);
            Assert.DoesNotContain("failed:", output.ToString());
            // Cutting at the frame-249 header keeps the draws of earlier frames out of the
            // assertions.
            return output.ToString().Substring(output.ToString().IndexOf("frame 249 drew:"));
        }

        private static IEnumerator AtTheMenu(Action atTheMenu)
        {
            yield return null;
            while (!(Controller.Instance.ActiveScene is MainScene))
                yield return null;
            atTheMenu();
        }

        private static ScrollSprite List(Element parent, double x, params Sprite[] rows)
        {
            // Rows are placed relative to the list's start at (x, 100). For example, a row at y 50
            // in the list at x 100 is drawn at 100,150.
            ScrollSprite list = new ScrollSprite("list" + x, parent)
            {
                BeginScrollPosition = new Rectangle(new Vector2D(x, 100), 400, 300),
                ScrollSize = new Rectangle(new Vector2D(0, 0), 400, 600)
            };
            list.ScrollSprites.AddRange(rows);
            return list;
        }

        private static Sprite Row(Element parent, string resource, string text, double y)
        {
            // A null text makes the sprite an image; any text makes it a label.
            return new Sprite(resource, parent) { Type = text == null ? SpriteType.Image : SpriteType.Label, Text = text, CurrentPosition = new Vector2D(0, y), Width = 300, Height = 40 };
        }

        [Fact]
        public void TwoTouchScrollListsDrawAllTheirRowsWhenAnImageFailsToLoad()
        {
            string drawn = Run(() =>
            {
                Scene scene = new Scene();
                Element lists = new Element();
                lists.Sprites.Add(List(lists, 100, Row(lists, "file:///missing.png", null, 0), Row(lists, null, "after the image", 50)));
                lists.Sprites.Add(List(lists, 700, Row(lists, null, "second list", 0)));
                scene.Elements.Add(lists);
                Controller.Instance.EnableTouch = true;
                Controller.Instance.ChangeScene(scene);
            });
            Assert.Contains("label \"after the image\" 100,150 300x40", drawn);
            Assert.Contains("label \"second list\" 700,100 300x40", drawn);
        }

        [Fact]
        public void AMaskBelowTheTopClipsASpriteAtTheMasksBottom()
        {
            string drawn = Run(() =>
            {
                // The mask spans y 100 to 400. The 200-high sprite at y 300 keeps only its upper
                // 100 pixels, which is half its texture, hence the uv height 0.5 and the drawn
                // size 200x100.
                Scene scene = new Scene { Mask = new Mask(0, 100, 1280, 300) };
                scene.Sprites.Add(new Sprite("page", scene) { CurrentPosition = new Vector2D(0, 300), Width = 200, Height = 200 });
                Controller.Instance.ChangeScene(scene);
            });
            Assert.Contains("texture page uv 0,0.5 1x0.5 0,300 200x100", drawn);
        }

        [Fact]
        public void WithoutAGameOrWithoutASceneThePageRunsOn()
        {
            // Run asserts that no failure line appears, so these calls check that the page keeps
            // running with no controller, and then with a new controller that has no scene.
            Run(() => Controller.Instance = null);
            Run(() => new Controller());
        }
    }
}
