/*
 * Unit tests of the game engine: Controller's hand-over from Intro, Scene click routing with a
 * modal element and child scenes, drag capture, pause, Sprite frame animation and MathHelper's
 * contact point of two circles. The nested types at the end support them. Game's ChangeScene
 * override turns a null scene into its Start scene; DragProbe and Counter count their calls;
 * AudioRecorder implements IAudioManager through DispatchProxy and records which sound resources
 * were loaded.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using Xunit;

namespace Velvetra.Game.Engine.Tests
{
    public class EngineTests
    {
        [Fact]
        public void IntroHandsOverToTheGamesFirstSceneWhoseSoundsAreLoaded()
        {
            // Only the audio manager argument is given, and every other manager is null.
            ManagerHelper.Initialize(null, null, null, null, null, null, null, null, null, null,
                DispatchProxy.Create<IAudioManager, AudioRecorder>(), null, null, null);
            var game = new Game();
            game.Start.Elements.Add(new Element());
            game.Start.Elements[0].SoundEffects.Add("kick");

            game.Initialize(null);
            Assert.IsType<Intro>(game.ActiveScene);
            // Intro is still active after 5 s and hands over after the next 5 s, and by then the
            // Start scene's "kick" sound has been loaded.
            game.Update(TimeSpan.FromSeconds(5));
            Assert.IsType<Intro>(game.ActiveScene);
            game.Update(TimeSpan.FromSeconds(5));

            Assert.Same(game.Start, game.ActiveScene);
            Assert.Contains("kick", AudioRecorder.Loaded);
            // Every new Scene gets a distinct Name.
            Assert.NotEqual(new Scene().Name, new Scene().Name);
        }

        [Fact]
        public void AModalElementTakesTheClicksAndOnlyVisibleSpritesUnderThePointerFire()
        {
            var scene = new Scene();
            var clicks = new List<string>();
            var button = new Element { CurrentPosition = new Vector2D(100, 100), Width = 50, Height = 50 };
            AddSprite(button, new Sprite("button", button), clicks);
            AddSprite(button, new Sprite("hidden", button) { IsVisible = false }, clicks);
            var dialog = new Element();
            AddSprite(dialog, new Sprite("ok", dialog) { CurrentPosition = new Vector2D(0, 0), Width = 20, Height = 20 }, clicks);
            scene.Elements.Add(button);
            scene.Elements.Add(dialog);

            // While the dialog is modal, the click at (120, 120) over the button is ignored and
            // (10, 10) fires "ok". Once the modal is cleared, (120, 120) fires "button" but not
            // the invisible "hidden", and (10, 60) hits nothing.
            scene.ModalElement = dialog;
            scene.WarnElementsOfClick(new Vector2D(120, 120));
            scene.WarnElementsOfClick(new Vector2D(10, 10));
            scene.ModalElement = null;
            scene.WarnElementsOfClick(new Vector2D(120, 120));
            scene.WarnElementsOfClick(new Vector2D(10, 60));

            Assert.Equal(new[] { "ok", "button" }, clicks);
        }

        [Fact]
        public void OnlyThePressedDraggableElementGetsDragsUntilRelease()
        {
            var scene = new Scene();
            var pressed = new DragProbe { CanDrag = true, Width = 10, Height = 10 };
            var other = new DragProbe { CanDrag = true, CurrentPosition = new Vector2D(50, 50), Width = 10, Height = 10 };
            scene.Elements.Add(pressed);
            scene.Elements.Add(other);

            // The click at (5, 5) presses the first probe (0 to 10). The drag at (30, 30) still
            // reaches it although the pointer is outside, and the other probe at (50, 50) gets
            // nothing. After the release, the drag at (40, 40) reaches no one.
            scene.WarnElementsOfClick(new Vector2D(5, 5));
            scene.WarnElementsOfDrag(new Vector2D(30, 30));
            scene.WarnElementsOfRelease(new Vector2D(30, 30));
            scene.WarnElementsOfDrag(new Vector2D(40, 40));

            Assert.Equal(1, pressed.Drags);
            Assert.Equal(0, other.Drags);
            Assert.False(pressed.IsDragging);
        }

        [Fact]
        public void AChildScenesElementTakesTheClickAndTheDragThatFollows()
        {
            var scene = new Scene();
            var child = new Scene();
            var pressed = new DragProbe { CanDrag = true, Width = 10, Height = 10 };
            child.Elements.Add(pressed);
            scene.ChildScenes.Add(child);

            // The click is routed into the child scene's element, which then takes the drag that
            // follows.
            scene.WarnElementsOfClick(new Vector2D(5, 5));
            scene.WarnElementsOfDrag(new Vector2D(30, 30));

            Assert.Equal(1, pressed.Drags);
        }

        [Fact]
        public void PauseShowsThePauseMenuAndStopsTheUpdates()
        {
            var scene = new Scene();
            var menu = new Element();
            var resume = new Sprite("resume", menu) { IsVisible = false };
            menu.Sprites.Add(resume);
            scene.PauseElements.Add(menu);
            var clock = new Counter();
            scene.RegisterForUpdate(clock);

            // While paused, the pause elements' sprites are shown and registered updateables are
            // skipped. After UnPause the sprites are hidden again, and only the unpaused second
            // counts toward ElapsedTime.
            scene.Pause();
            scene.Update(TimeSpan.FromSeconds(1));
            Assert.True(resume.IsVisible);
            Assert.Equal(0, clock.Count);

            scene.UnPause();
            scene.Update(TimeSpan.FromSeconds(1));
            Assert.False(resume.IsVisible);
            Assert.Equal(1, clock.Count);
            Assert.Equal(1, scene.ElapsedTime);
        }

        [Fact]
        public void FramesPlayOnePerDurationLoopingOrForwardThenBackToAStop()
        {
            var element = new UpdateableElement();
            var goal = new Sprite("goal-001", element) { IsAnimationAutoReverse = true, AnimationDuration = 0.1 };
            goal.GenerateResources("goal-", 2, 3);
            var fans = new Sprite("fans-001", element) { IsAnimationAutoLoop = true, AnimationDuration = 0.1, CanAnimate = true };
            fans.GenerateResources("fans-", 2, 2);
            element.Sprites.Add(goal);
            element.Sprites.Add(fans);
            goal.CanAnimate = true;
            var shown = new List<string>();

            // Each update is 0.05 s and AnimationDuration is 0.1 s, so the frames advance on every
            // second update. The goal plays 001, 002, 003, back to 002 and 001, then stops and
            // clears CanAnimate. The fans loop 001 and 002 without stopping.
            for (var i = 0; i < 10; i++)
            {
                element.Update(TimeSpan.FromSeconds(0.05));
                // [5..] drops the five-character prefix, so "goal-001" becomes "001".
                shown.Add(goal.CurrentResource[5..] + fans.CurrentResource[5..]);
            }

            Assert.Equal(new[] { "001001", "002002", "002002", "003001", "003001", "002002", "002002", "001001", "001001", "001002" }, shown);
            Assert.False(goal.CanAnimate);
            Assert.True(fans.CanAnimate);
        }

        [Fact]
        public void TheContactPointOfTwoCirclesIsOnTheLineOfTheirCentres()
        {
            // The centres are 50 apart. The point lies 10 (the first radius) along that line from
            // (0, 0), giving (30, 40) × 10/50 = (6, 8); equal centres return the centre itself.
            var contact = MathHelper.PointBetweenCircleCenters(new Vector2D(0, 0), 10, new Vector2D(30, 40), 40);
            var same = MathHelper.PointBetweenCircleCenters(new Vector2D(5, 5), 10, new Vector2D(5, 5), 10);

            Assert.Equal(new[] { 6.0, 8.0 }, new[] { Math.Round(contact.X, 6), Math.Round(contact.Y, 6) });
            Assert.Equal(new[] { 5.0, 5.0 }, new[] { same.X, same.Y });
        }

        private static void AddSprite(Element element, Sprite sprite, List<string> clicks)
        {
            // The handler records the Name of the sprite that raised the click.
            sprite.OnClick += (sender, e) => clicks.Add(((Sprite)sender).Name);
            element.Sprites.Add(sprite);
        }

        private class Game : Controller
        {
            public readonly Scene Start = new Scene();

            public override void ChangeScene(Scene scene)
            {
                // A null scene goes to Start, and any other scene is passed to the base class
                // unchanged.
                base.ChangeScene(scene ?? Start);
            }
        }

        private class DragProbe : Element
        {
            public int Drags;

            public override void Drag(Vector2D position)
            {
                Drags++;
            }
        }

        private class Counter : IUpdateable
        {
            public int Count;

            public void Update(TimeSpan elapsed)
            {
                Count++;
            }
        }

        public class AudioRecorder : DispatchProxy
        {
            /// <summary>
            /// The list is static and never cleared, so it builds up across calls and the assert
            /// only checks that it contains the sound.
            /// </summary>
            public static readonly List<string> Loaded = new List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "Load")
                {
                    Loaded.Add(((Sound)args[0]).Resource);
                }
                // Every call on the proxy gets a default result: a zeroed value for value-type
                // returns, and null for void and reference returns.
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }
    }
}
