/*
 * Builds a playable Scene for one page of a book from a Pages.xml document that is loaded
 * asynchronously for the container's current chapter. LoadPages starts the file load, and
 * File_OnLoadFileCompleted parses the bytes into _xdoc and then raises OnPageReaderReady; ReadPage
 * needs that document, so it can be used only after the ready event fires. ReadPage walks the page
 * list, picks the background kind, and adds an optional ad plus one element per entry in the
 * page's Elements list, handing animation types to the private *Routine helpers. On the Tablet7
 * device type, CorrectResourcesName then puts the chapter folder in front of resource names in
 * place.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvetra.Game.Engine.Shared.Interfaces;
using System.Xml.Linq;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.IO;
using System.Text;
using Velvetra.Book.Engine.Shared.Elements;

namespace Velvetra.Book.Engine
{
    /// <summary>
    /// Reads page definitions for one PageContainerScene, registering speech and subtitle ranges
    /// with that container as pages are read.
    /// </summary>
    public class PageReader 
    {
        /// <summary>
        /// Parsed Pages.xml; it stays null until the first successful load, and ReadPage
        /// dereferences it without checking.
        /// </summary>
        private XDocument _xdoc;
        /// <summary>
        /// One generator for the reader's lifetime, passed to every RandomAnimation, so all random
        /// elements draw from the same sequence.
        /// </summary>
        private Random _rdm;
        /// <summary>
        /// Supplies the Chapter folder used in resource paths and receives AddSpeech and
        /// AddSubSequence calls.
        /// </summary>
        private PageContainerScene _container;
        /// <summary>
        /// Backing delegate for OnPageReaderReady; it is invoked only after _xdoc has been parsed.
        /// </summary>
        private PageReaderReady _onPageReaderReady;

        /// <summary>
        /// Explicit add and remove accessors forward subscriptions to the private
        /// _onPageReaderReady field, so the class can test it for null and invoke it directly.
        /// </summary>
        public event PageReaderReady OnPageReaderReady
        {
            add { _onPageReaderReady += value; }
            remove { _onPageReaderReady -= value; }
        }


        /// <summary>
        /// Stores the container and creates the shared Random; nothing is loaded until LoadPages is
        /// called.
        /// </summary>
        public PageReader(PageContainerScene container)
        {
            _container = container;
            _rdm = new Random();
        }

        /// <summary>
        /// Returns the scene for the zero-based pageNumber, counting Page children of the Pages
        /// root in document order, or null when pageNumber is negative or not smaller than the page
        /// count. Missing required XML children such as Background, Elements, Width or
        /// CurrentPosition make the XElement access throw.
        /// </summary>
        public Scene ReadPage(int pageNumber)
        {
			var controller = (BookController)Controller.Instance;
            int pageCount = 0;
            string pageMusic = null;
            // Every page is visited up to the target, including pages before it, so that music set
            // on an earlier page can carry forward.
            foreach (var currentPage in _xdoc.Element("Pages").Elements("Page"))
            {
                // Music persists: if page 0 declares music A, page 1 declares none, and page 2
                // declares B, then ReadPage(1) uses A and ReadPage(2) uses B.
                var xMusic = currentPage.Element("MusicResource");
                if (xMusic != null)
                    pageMusic = xMusic.Value;

                if (pageCount == pageNumber)
                {
                    Scene scene = null;
                    // SpeechResource is either a plain file name or a set of child elements named
                    // after language codes; the chapter folder is always put in front, e.g.
                    // chapter Ch1 and speech p3 give "Ch1\p3".
                    if (currentPage.Element("SpeechResource") != null)
                    {
                        if (currentPage.Element("SpeechResource").Descendants().Count() == 0)
                        {
                            var strSpeech = currentPage.Element("SpeechResource").Value;
                            _container.AddSpeech(pageNumber, _container.Chapter + "\\" + strSpeech);
                        }
                        else
                        {
                            // The child element is chosen by CurrentAppLanguage; if no child has
                            // that name, Element returns null and .Value throws.
                            var appLanguage = Controller.Instance.CurrentAppLanguage;
                            var strSpeech = currentPage.Element("SpeechResource").Element(appLanguage).Value;
                            _container.AddSpeech(pageNumber, _container.Chapter + "\\" + strSpeech);
                        }
                    }

                    // A SliderBackground makes this a MoveableBackgroundScene with two full-screen
                    // panels placed side by side; otherwise a plain Scene with a single background
                    // is used.
                    if (currentPage.Element("SliderBackground") != null)
                    {
                        var moveableBackground = new MoveableBackgroundScene();
                        
                        var background = new MoveableElement();
                        var background01 = new Sprite(currentPage.Element("Background").Value, background);
                        background.Width = GameConstants.DefaultGameWidth;
                        background.Height = GameConstants.DefaultGameHeight;
                        background01.Width = GameConstants.DefaultGameWidth;
                        background01.Height = GameConstants.DefaultGameHeight;
                        background.Sprites.Add(background01);
                        // The first panel starts at x = 0, and the second at x = DefaultGameWidth,
                        // directly to its right.
                        background.CurrentPosition = new Vector2D(0,0,1);
                        background.Init(background01, new Vector2D(-100, -100));

                        var background02 = new MoveableElement();
                        var backgrond02Sprite = new Sprite(currentPage.Element("SliderBackground").Value, background02);
                        background02.Width = GameConstants.DefaultGameWidth;
                        background02.Height = GameConstants.DefaultGameHeight;
                        backgrond02Sprite.Width = GameConstants.DefaultGameWidth;
                        backgrond02Sprite.Height = GameConstants.DefaultGameHeight; 
                        background02.Sprites.Add(backgrond02Sprite);
                        background02.CurrentPosition = new Vector2D( GameConstants.DefaultGameWidth,0, 1);
                        background02.Init(backgrond02Sprite, new Vector2D(-100, -100));

                        // Both panels go into ElementsToMoveWith and also into Elements with
                        // update registration, so they are listed for moving together and are also
                        // drawn and updated.
                        moveableBackground.ElementsToMoveWith.Add(background);
                        moveableBackground.ElementsToMoveWith.Add(background02);

                        moveableBackground.Elements.Add(background);
                        moveableBackground.Elements.Add(background02);
                        moveableBackground.RegisterForUpdate(background);
                        moveableBackground.RegisterForUpdate(background02);

                        scene = moveableBackground;

                        // TipToMove is only considered on slider pages, and only when its Has
                        // child parses as true.
                        if (currentPage.Element("TipToMove") != null)
                        {
                            var hasTip = Convert.ToBoolean(currentPage.Element("TipToMove").Element("Has").Value);
                            if (hasTip)
                            {
                                var tip = new TipToMove(EvritroConstants.DeviceTypeCode, 0.035);
                                // The tip is given the first panel sprite's CurrentPosition.
                                tip.BackgroundPosition = background01.CurrentPosition;
                                scene.Elements.Add(tip);
                                scene.RegisterForUpdate(tip);
                            }
                        }
                    }

                    else
                    {
                        // Plain page: only the Background resource name is set here; elements are
                        // added below.
                        scene = new Scene();
                        scene.Background = currentPage.Element("Background").Value;
                    }
                    // MusicResource is set only when some page up to and including this one
                    // declared music.
                    if (!string.IsNullOrEmpty(pageMusic))
                        scene.MusicResource = pageMusic;

                    var xSubtitle = currentPage.Element("Subtitles");
                    if (xSubtitle != null)
                    {
                        // Start and End are parsed as integers in the current culture and stored
                        // on the container under this page number.
                        _container.AddSubSequence(pageNumber, Convert.ToInt32(xSubtitle.Element("Start").Value), Convert.ToInt32(xSubtitle.Element("End").Value));
                    }
										// An Ad entry adds an updateable holder whose sprite has
										// an empty resource, is typed as SpriteType.Ad, and uses
										// the given Index and alignment.
										if(currentPage.Element("Ad") != null)
										{
											var adHolder = new UpdateableElement();
											var adSprite = new Sprite("", adHolder);
											var vertical = currentPage.Element("Ad").Element("VerticalAlign").Value;
											var horizontal = currentPage.Element("Ad").Element("HorizontalAlign").Value;
											var index = currentPage.Element("Ad").Element("Index").Value;
											adSprite.Type = SpriteType.Ad;
											adSprite.AdIndex = Convert.ToInt32(index);
											// Alignment strings are matched exactly and
											// case-sensitively; any other value leaves the
											// sprite's default alignment.
											if(horizontal.Equals("Center"))
												adSprite.HorizontalAlignment = HorizontalAlignment.Center;

											else if (horizontal.Equals("Left"))
												adSprite.HorizontalAlignment = HorizontalAlignment.Left;

											else if (horizontal.Equals("Right"))
												adSprite.HorizontalAlignment = HorizontalAlignment.Right;

											// The vertical value is compared with the literal
											// "Botton", matching the VerticalAlignment member
											// name.
											if(vertical.Equals("Botton"))
												adSprite.VerticalAlignment = VerticalAlignment.Botton;

											else if(vertical.Equals("Middle"))
												adSprite.VerticalAlignment = VerticalAlignment.Middle;

											else if(vertical.Equals("Top"))
												adSprite.VerticalAlignment = VerticalAlignment.Top;

											adHolder.Sprites.Add(adSprite);
											scene.Elements.Add(adHolder);
											scene.RegisterForUpdate(adHolder);
										}

                    // Each child of Elements becomes at most one scene element; an entry without a
                    // Sprites child leaves element null and adds nothing.
                    foreach (var currentElement in currentPage.Element("Elements").Elements())
                    {
                        // ClickPoints are listed as X/Y pairs in order; they are later closed into
                        // a loop before being assigned.
                        var clickPoints = new List<Vector2D>();
                        if (currentElement.Element("ClickPoints") != null)
                        {
                            foreach (var xPoints in currentElement.Element("ClickPoints").Elements())
                            {
                                var point = new Vector2D(Convert.ToDouble(xPoints.Element("X").Value), Convert.ToDouble(xPoints.Element("Y").Value));
                                clickPoints.Add(point);
                            }
                        }

                        // Defaults used when the entry has no Sound child: no sound, volume 0, and
                        // 0 repeats.
                        string sound = null;
                        double volume = 0.0;
                        int repeatTimes = 0;

                        UpdateableElement element = null;

                        if (currentElement.Element("Sound") != null)
                        {
                            sound = currentElement.Element("Sound").Element("SoundResource").Value;
                            volume = Convert.ToDouble(currentElement.Element("Sound").Element("Volume").Value);
                            repeatTimes = Convert.ToInt32(currentElement.Element("Sound").Element("RepeatTimes").Value);
                        }

                        if (currentElement.Element("Sprites") != null)
                        {
                            // Each Sprites child builds its own sprite and a new element through
                            // the Type switch; when the loop ends, element holds the one built for
                            // the last child, and only that one is added to the scene.
                            foreach (var xSprite in currentElement.Element("Sprites").Elements())
                            {
                                Sprite sprite = null;

                                // AnimationDuration falls back to 0.035 and is parsed with the
                                // en-US culture so "0.05" reads correctly on any device locale,
                                // while other numbers here use the current culture.
                                var xDuration = xSprite.Element("AnimationDuration");
                                double duration = 0.035;
                                if (xDuration != null)
                                {
	                                var culture = new CultureInfo("en-US");
	                                duration = Convert.ToDouble(xDuration.Value, culture);
                                }

                                int animationRepeatCount = 1;
                                var xRepeatCount = xSprite.Element("RepeatCount");
                                if (xRepeatCount != null)
                                {
                                    animationRepeatCount = Convert.ToInt32(xRepeatCount.Value);
                                }

                                // Count above 1 selects a numbered frame sequence; Count missing,
                                // 0 or 1 uses the resource name as one image.
                                int imageCount = 0;
                                if (xSprite.Element("Count") != null)
                                    imageCount = Convert.ToInt32(xSprite.Element("Count").Value);

                                var resource = string.Empty;
                                if (xSprite.Element("Resource") != null)
                                {
                                    // Resource, like SpeechResource, is either plain text or
                                    // per-language children chosen by CurrentAppLanguage; it stays
                                    // an empty string when absent.
                                    if (xSprite.Element("Resource").Descendants().Count() == 0)
                                    {
                                        resource = xSprite.Element("Resource").Value;
                                    }
                                    else
                                    {
                                        resource = xSprite.Element("Resource").Element(Controller.Instance.CurrentAppLanguage).Value;
                                    }
                                }
                                // HasTip defaults to true and is read only by the MoveableElement
                                // case.
                                var hasTip = true;
                                if (xSprite.Element("HasTip") != null)
                                {
                                    hasTip = bool.Parse(xSprite.Element("HasTip").Value);
                                }
                                if (imageCount > 1)
                                {
                                    // For resource "bird" and Count 3, the first frame is
                                    // "bird-001" and GenerateResources receives the prefix "bird-"
                                    // with the range 1 to 3. The element passed here is the one
                                    // from the previous iteration or null; the parent is set
                                    // correctly later on.
                                    sprite = new Sprite(resource + "-001", element);
                                    sprite.GenerateResources(resource + "-", 1, imageCount);
                                }
                                else
                                    sprite = new Sprite(resource, element);
                                sprite.AnimationRepeatCount = animationRepeatCount;
                                // tipPosition stays at its default unless a case fills it from the
                                // entry's Tip child; the Simple and MoveableElement cases never
                                // read Tip.
                                Vector2D tipPosition = new Vector2D();
                                var xTipPosition = currentElement.Element("Tip");

                                // Type is read from the element entry, not the sprite, so every
                                // sprite of one entry goes through the same case.
                                switch (currentElement.Element("Type").Value)
                                {
                                    case "Simple":
                                        element = new UpdateableElement();
                                        break;

                                    case "SimpleAnimation":
										            // Tip coordinates use the current culture, unlike
										            // AnimationDuration.
										            if (xTipPosition != null)
										            {
											              tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
											              tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
										            }

                                  	// This case always passes the 0.035 duration, even when the
                                  	// sprite declared AnimationDuration.
                                  	element = new SimpleAnimationElement(sprite, tipPosition, sound, volume, repeatTimes, 0.035);
                                    break;


                                    case "MoveableElement":

                                      // MoveableElement entries need a page with a
                                      // SliderBackground; on a plain page scene is not a
                                      // MoveableBackgroundScene and the cast throws
                                      // InvalidCastException.
                                      var moveablesBackground = (MoveableBackgroundScene)scene;
                                      var moveable = new MoveableElement(sound, volume, repeatTimes, hasTip);
                                      moveable.Init(sprite, tipPosition);
                                        
                                        // Adding to ElementsToMoveWith puts this element in the
                                        // same list as the two background panels.
                                        moveablesBackground.ElementsToMoveWith.Add(moveable);

                                        element = moveable;
                                        break;

                                    case "FadeAnimation":                                        
                                       element = FadeRoutine(xTipPosition, tipPosition, currentElement, sprite, sound, volume, repeatTimes);
                                        break;

                                    case "RotationAnimation":
                                        element = RotationAnimationRoutine(xTipPosition, tipPosition, currentElement, sprite, sound, volume, repeatTimes);
                                        break;
                                    case "ScaleAnimation":
                                        element = ScaleAnimationRoutine(xTipPosition, tipPosition, currentElement, sprite, sound, volume, repeatTimes);
                                        break;
                                    case "MoveableAnimation":

	                                    element = MoveableAnimation(xTipPosition, tipPosition, currentElement, sprite, sound, volume, repeatTimes);
                                        break;

																		case "MoveableRotateAnimation":
		                                    element = MoveableRotationAnimation(xTipPosition, tipPosition, currentElement, sprite, sound, volume, repeatTimes);
		                                    break;

                                    case "AutoPlay":
                                        element = new AutoPlay(sprite);
                                        break;

                                    case "ReadToMe":
                                        element = new ReadToMe(sprite);
                                        break;

                                    case "ReadIt":
                                        element = new ReadItMyself(sprite);
                                        break;

                                    case "Sound":
                                        // The Sound type requires a ChangeResource child on the
                                        // sprite, which is added to the sprite's resource list
                                        // after the images loaded above.
                                        sprite.Resources.Add(xSprite.Element("ChangeResource").Value);
                                        element = new SoundOn(sprite);
                                        break;

                                    case "BackToShelf":
                                        element = new BackToShelf(sprite);
                                        break;

                                    case "RandomAnimation":
                                        // Passes the shared _rdm so every random element draws
                                        // from one generator.
                                        element = RandomAnimationRoutine(xTipPosition, tipPosition, currentElement, sprite, _rdm, sound, volume, repeatTimes);
                                        break;

                                    case "BlinkAnimation":
                                        element = BlinkAnimationRoutine(xTipPosition, tipPosition, currentElement, sprite, sound, volume, repeatTimes);
                                        break;
                                    case "GoToCredits":
                                        element = new GoToCredits(sprite);
                                        break;

                                    case "GoToMenu":
                                        element = new GoToMenu(sprite);
                                        break;

                                    default:
                                        break;
                                }

                                // The first point is appended again to close the outline: A, B, C
                                // becomes A, B, C, A. The same list object is reused for every
                                // sprite of this entry.
                                if (clickPoints.Count > 0)
                                {
                                    clickPoints.Add(clickPoints[0]);
                                    element.ClickPoints = clickPoints;
                                }

                                element.Sprites.Add(sprite);
                                // Width and Height are required on every entry that has sprites,
                                // and the sprite is sized to match them further down.
                                element.Width = Convert.ToDouble(currentElement.Element("Width").Value);
                                element.Height = Convert.ToDouble(currentElement.Element("Height").Value);
                                var xPosition = currentElement.Element("CurrentPosition");
                                var currentElementPosition = new Vector2D();
                                currentElementPosition.X = Convert.ToDouble(xPosition.Element("X").Value);
                                currentElementPosition.Y = Convert.ToDouble(xPosition.Element("Y").Value);
                                // Z is parsed as an integer, so a value such as "1.5" throws
                                // FormatException instead of being rounded.
                                currentElementPosition.Z = Convert.ToInt32(xPosition.Element("Z").Value);
                                element.CurrentPosition = currentElementPosition;

                                // Setting Parent here attaches the sprite to the element that was
                                // finally built, replacing the value given to the Sprite
                                // constructor.
                                sprite.Parent = element;
                                sprite.AnimationDuration = duration;


                                sprite.Width = element.Width;
                                sprite.Height = element.Height;
                            }


                        }

                        // Entries without sprites leave element null and are skipped; a built
                        // element is both listed and registered for updates.
                        if (element != null)
                        {
                            scene.Elements.Add(element);
                            scene.RegisterForUpdate(element);
                        }
                    }


                    // Tablet7 builds load content from chapter subfolders, so resource names are
                    // put under the chapter folder after the scene is complete.
                    if (EvritroConstants.DeviceTypeCode == TabletDevice.Tablet7)
                    {
                        scene = CorrectResourcesName(scene);
									}
                    return scene;
                }

                // Incremented only for pages that do not match, so pageCount is the zero-based
                // index of currentPage at the comparison above.
                pageCount++;
            }
            return null;
        }

        /// <summary>
        /// Mutates the given scene in place and returns the same reference. For chapter Ch1,
        /// background "forest" becomes "Ch1\forest"; names that already contain a backslash or
        /// contain "999" are left unchanged, so a second call does not prefix them again.
        /// </summary>
        private Scene CorrectResourcesName(Scene scene)
        {
            var newScene = scene;
            if (!string.IsNullOrEmpty(newScene.Background))
            {
                newScene.Background = _container.Chapter + "\\" + newScene.Background;
            }

            if (!string.IsNullOrEmpty(newScene.MusicResource))
            {
                newScene.MusicResource = _container.Chapter + "\\" + newScene.MusicResource;
            }

            foreach (var sprite in newScene.Sprites)
            {
                // Both the current resource and every entry of Resources are rewritten, so
                // animation frames get the same folder prefix.
                if (!string.IsNullOrEmpty(sprite.CurrentResource) && !sprite.CurrentResource.Contains("\\") && !sprite.CurrentResource.Contains("999"))
                {
                    sprite.CurrentResource = _container.Chapter + "\\" + sprite.CurrentResource;
                }

                for (int i = 0; i < sprite.Resources.Count; i++)
                {
                    // In this loop the "999" test is made on CurrentResource, so if the current
                    // resource contains "999", none of the sprite's frames are prefixed.
                    if (!string.IsNullOrEmpty(sprite.Resources[i]) && !sprite.Resources[i].Contains("\\") && !sprite.CurrentResource.Contains("999"))
                    {
                        sprite.Resources[i] = _container.Chapter + "\\" + sprite.Resources[i];
                    }
                }
            }

            foreach (var element in newScene.Elements)
            {
	            // Only SimpleAnimationElement sound resources are prefixed here; sounds held by
	            // other element types keep the name from the XML.
	            if (element is SimpleAnimationElement && ((SimpleAnimationElement) element).Sound != null &&
	                !string.IsNullOrEmpty(((SimpleAnimationElement) element).Sound.Resource))
	            {
		            ((SimpleAnimationElement) element).Sound.Resource = _container.Chapter + "\\" +
		                                                      ((SimpleAnimationElement)element).Sound.Resource;
	            }
                // Covers sprites owned by elements, including ad holders, slider panels and
                // TipToMove; the ad sprite's empty resource is skipped by the IsNullOrEmpty test.
                foreach (var sprite in element.Sprites)
                {
                    if (!string.IsNullOrEmpty(sprite.CurrentResource) && !sprite.CurrentResource.Contains("\\") && !sprite.CurrentResource.Contains("999"))
                    {
                        sprite.CurrentResource = _container.Chapter + "\\" + sprite.CurrentResource;
                    }

                    for (int i = 0; i < sprite.Resources.Count; i++)
                    {
						if (!string.IsNullOrEmpty(sprite.Resources[i]) && !sprite.Resources[i].Contains("\\") && !sprite.CurrentResource.Contains("999"))
                        {
							sprite.Resources[i] = _container.Chapter + "\\" + sprite.Resources[i];
                        }
                    }
                }
            }

            return newScene;
        }


        /// <summary>
        /// Builds a BlinkAnimation; BlinkDuration is required on the element entry and is parsed in
        /// the current culture. The tipPosition passed in is filled in place when Tip is present.
        /// </summary>
        private static UpdateableElement BlinkAnimationRoutine(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, string sound, double volume, int repeatTimes)
        {
            UpdateableElement element;
            if (xTipPosition != null)
            {
                tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
                tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
            }
            var blinkValue = Convert.ToDouble(xElement.Element("BlinkDuration").Value);
            element = new BlinkAnimation(sprite, tipPosition, sound, volume, repeatTimes , blinkValue);
            return element;
        }

        /// <summary>
        /// Builds a RandomAnimation. AnimationOn sets whether the sprite may animate, and
        /// TimeToAnimate is passed as the on-time; both are required. AnimationDuration is read
        /// from the element entry and falls back to 0.035.
        /// </summary>
        private static UpdateableElement RandomAnimationRoutine(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, Random rdm, string sound, double volume, int repeatTimes)
        {
	        UpdateableElement element;
	        var xDuration = xElement.Element("AnimationDuration");
            if (xTipPosition != null)
            {
                tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
                tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
            }
            sprite.CanAnimate = Convert.ToBoolean(xElement.Element("AnimationOn").Value);
            var spriteOnTime = Convert.ToDouble(xElement.Element("TimeToAnimate").Value);
            if (xDuration != null)
            {
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
	            element = new RandomAnimation(sprite, tipPosition, spriteOnTime, rdm, sound, volume, repeatTimes, duration);
            }
            else
            {
	            element = new RandomAnimation(sprite, tipPosition, spriteOnTime, rdm, sound, volume, repeatTimes, 0.035);
            }
            return element;
        }

        /// <summary>
        /// Builds a MoveableAnimation from the required Moveable child, whose StartPosition,
        /// EndPosition, AnimationSpeed and MovimentSpeed must all be present. The optional
        /// IsReversible and AnimationDuration give four branches: the overload with isReversible is
        /// used only when IsReversible exists, and the duration falls back to 0.035.
        /// </summary>
        private static UpdateableElement MoveableAnimation(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, string sound, double volume, int repeatTimes)
        {

            UpdateableElement element;
            var xIsReversible = xElement.Element("Moveable").Element("IsReversible");
            var xDuration = xElement.Element("AnimationDuration");
            var xReturnToStart = xElement.Element("Moveable").Element("ReturnToStartPosition");
            if (xTipPosition != null)
            {
                tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
                tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
            }
            bool returnToStart;
            // ReturnToStartPosition is optional and defaults to false.
            if (xReturnToStart == null)
                returnToStart = false;
            else returnToStart = Convert.ToBoolean( xReturnToStart.Value);



            Vector2D startPosition = new Vector2D();
            Vector2D endPosition = new Vector2D();
            startPosition.X = Convert.ToDouble(xElement.Element("Moveable").Element("StartPosition").Element("X").Value);
            startPosition.Y = Convert.ToDouble(xElement.Element("Moveable").Element("StartPosition").Element("Y").Value);
            endPosition.X = Convert.ToDouble(xElement.Element("Moveable").Element("EndPosition").Element("X").Value);
            endPosition.Y = Convert.ToDouble(xElement.Element("Moveable").Element("EndPosition").Element("Y").Value);
            var animationSpeed = Convert.ToDouble(xElement.Element("Moveable").Element("AnimationSpeed").Value);
            var moveSpeed = Convert.ToDouble(xElement.Element("Moveable").Element("MovimentSpeed").Value);
            // IsReversible present, duration absent: the reversible overload with 0.035.
            if (xIsReversible != null && xDuration == null)
            {
                var isReversible = Convert.ToBoolean(xElement.Element("Moveable").Element("IsReversible").Value);
                element = new MoveableAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, animationSpeed, moveSpeed, isReversible, sound, volume, repeatTimes, 0.035);
            }
            else if (xIsReversible == null && xDuration != null)
            {
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
                element = new MoveableAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, animationSpeed, moveSpeed, sound, volume, repeatTimes, duration);
            }
            else if (xIsReversible != null && xDuration != null)
            {
                var isReversible = Convert.ToBoolean(xElement.Element("Moveable").Element("IsReversible").Value);
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
                new MoveableAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, animationSpeed, moveSpeed, isReversible, sound, volume, repeatTimes, 0.035);
                element = new MoveableAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, animationSpeed, moveSpeed, isReversible, sound, volume, repeatTimes, duration);
            }
            else
            {
                // Neither present: the overload without isReversible and 0.035.
                element = new MoveableAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, animationSpeed, moveSpeed, sound, volume, repeatTimes, 0.035 );
            }
            return element;
        }

        

		/// <summary>
		/// Like MoveableAnimation but reads a MoveableRotation child that also requires Start and
		/// End angles, RotationCenter and Variation; IsReversible and ReturnToStartPosition default
		/// to false. Before building the animation it gives the sprite the element's position,
		/// size, rotation center and starting angle.
		/// </summary>
		private UpdateableElement MoveableRotationAnimation(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, string sound, double volume, int repeatTimes)
		{

			UpdateableElement element;
			var xIsReversible = xElement.Element("MoveableRotation").Element("IsReversible");
      var xDuration = xElement.Element("AnimationDuration");
			var xReturnToStart = xElement.Element("MoveableRotation").Element("ReturnToStartPosition");
			var rotationCenter = new Vector2D();
			if (xTipPosition != null)
			{
				tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
				tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
			}

      bool returnToStart;
      if (xReturnToStart == null)
          returnToStart = false;
      else returnToStart = Convert.ToBoolean(xReturnToStart.Value);

			var startPosition = new Vector2D();
			var endPosition = new Vector2D();
			var start = Convert.ToDouble(xElement.Element("MoveableRotation").Element("Start").Value);
      var end = Convert.ToDouble(xElement.Element("MoveableRotation").Element("End").Value);
      rotationCenter.X = Convert.ToDouble(xElement.Element("MoveableRotation").Element("RotationCenter").Element("X").Value);
      rotationCenter.Y = Convert.ToDouble(xElement.Element("MoveableRotation").Element("RotationCenter").Element("Y").Value);
			startPosition.X = Convert.ToDouble(xElement.Element("MoveableRotation").Element("StartPosition").Element("X").Value);
			startPosition.Y = Convert.ToDouble(xElement.Element("MoveableRotation").Element("StartPosition").Element("Y").Value);
			endPosition.X = Convert.ToDouble(xElement.Element("MoveableRotation").Element("EndPosition").Element("X").Value);
			endPosition.Y = Convert.ToDouble(xElement.Element("MoveableRotation").Element("EndPosition").Element("Y").Value);
			var animationSpeed = Convert.ToDouble(xElement.Element("MoveableRotation").Element("AnimationSpeed").Value);
			var moveSpeed = Convert.ToDouble(xElement.Element("MoveableRotation").Element("MovimentSpeed").Value);
      var variation = Convert.ToDouble(xElement.Element("MoveableRotation").Element("Variation").Value);

      // The sprite receives its own CurrentPosition and size read from the entry, so it is
      // positioned and rotated correctly before ReadPage assigns it to the element.
      sprite.CurrentPosition = new Vector2D();
      sprite.CurrentPosition.X = Convert.ToDouble(xElement.Element("CurrentPosition").Element("X").Value);
      sprite.CurrentPosition.Y = Convert.ToDouble(xElement.Element("CurrentPosition").Element("Y").Value);
      sprite.CurrentPosition.Z = Convert.ToInt32(xElement.Element("CurrentPosition").Element("Z").Value);
      sprite.RotationCenter = new Vector2D(rotationCenter.X, rotationCenter.Y);
      sprite.Width = Convert.ToDouble(xElement.Element("Width").Value);
      sprite.Height = Convert.ToDouble(xElement.Element("Height").Value);
      // Convert.ToInt32 rounds half to even: a Start of 12.5 gives an angle of 12, and 13.5 gives
      // 14.
      sprite.RotationAngle = Convert.ToInt32(start);
                var isReversible = false;
                if(xIsReversible !=null)
                     isReversible = Convert.ToBoolean(xElement.Element("MoveableRotation").Element("IsReversible").Value);

			// Unlike MoveableAnimation, one constructor covers both cases here; only the duration
			// differs, 0.035 when AnimationDuration is absent.
			if ( xDuration != null)
			{
				var culture = new CultureInfo("en-US");
                var duration = Convert.ToDouble(xDuration.Value, culture);
                element = new MoveableRotateAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, isReversible, rotationCenter, start, end, animationSpeed, moveSpeed, sound, volume, repeatTimes, variation, duration);
			}
			else
			{
                element = new MoveableRotateAnimation(sprite, tipPosition, startPosition, endPosition, returnToStart, isReversible, rotationCenter, start, end, animationSpeed, moveSpeed, sound, volume, repeatTimes, variation, 0.035);
			}
			return element;
		}
        /// <summary>
        /// Builds a ScaleAnimation from the required Scale Start and End values, parsed in the
        /// current culture, with a duration defaulting to 0.035.
        /// </summary>
        private static UpdateableElement ScaleAnimationRoutine(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, string sound, double volume, int repeatTimes)
        {
            UpdateableElement element;
            var xDuration = xElement.Element("AnimationDuration");
            if (xTipPosition != null)
            {
                tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
                tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
            }
            var start = Convert.ToDouble(xElement.Element("Scale").Element("Start").Value);
            var end = Convert.ToDouble(xElement.Element("Scale").Element("End").Value);
            if (xDuration != null)
            {
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
                element = new ScaleAnimation(sprite, tipPosition, start, end, sound, volume, repeatTimes, duration);
            }
            else
            {
                element = new ScaleAnimation(sprite, tipPosition, start, end, sound ,volume , repeatTimes, 0.035);
            }
            return element;
        }

        /// <summary>
        /// Builds a RotateAnimation from the required Rotation child (Start, End, RotationCenter)
        /// and, as MoveableRotationAnimation does, sets the sprite's position, size, rotation
        /// center and rounded starting angle first.
        /// </summary>
        private static UpdateableElement RotationAnimationRoutine(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, string sound, double volume, int repeatTimes)
        {
            UpdateableElement element;
            var xDuration = xElement.Element("AnimationDuration");
            var rotationCenter = new Vector2D();
            if (xTipPosition != null)
            {
                tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
                tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
            }
            var start = Convert.ToDouble(xElement.Element("Rotation").Element("Start").Value);
            var end = Convert.ToDouble(xElement.Element("Rotation").Element("End").Value);
            rotationCenter.X = Convert.ToDouble(xElement.Element("Rotation").Element("RotationCenter").Element("X").Value);
            rotationCenter.Y = Convert.ToDouble(xElement.Element("Rotation").Element("RotationCenter").Element("Y").Value);
            sprite.CurrentPosition = new Vector2D();
            sprite.CurrentPosition.X = Convert.ToDouble(xElement.Element("CurrentPosition").Element("X").Value);
            sprite.CurrentPosition.Y = Convert.ToDouble(xElement.Element("CurrentPosition").Element("Y").Value);
            sprite.CurrentPosition.Z = Convert.ToInt32(xElement.Element("CurrentPosition").Element("Z").Value);
            sprite.RotationCenter = new Vector2D(rotationCenter.X, rotationCenter.Y);
            sprite.Width = Convert.ToDouble(xElement.Element("Width").Value);
            sprite.Height = Convert.ToDouble(xElement.Element("Height").Value);
            sprite.RotationAngle = Convert.ToInt32(start);
            

            if (xDuration != null)
            {
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
                element = new RotateAnimation(sprite, tipPosition, start, end, rotationCenter, sound, volume, repeatTimes, duration);
            }
            else
            {
                element = new RotateAnimation(sprite, tipPosition, start, end, rotationCenter ,sound, volume, repeatTimes, 0.035);
            }
            return element;
        }

        /// <summary>
        /// Builds a FadeAnimation from the required Opacity Start and End; DefaultTime defaults to
        /// 0. The optional FadeOut and AnimationDuration give four branches, and the overload with
        /// fadeOut is used only when FadeOut exists.
        /// </summary>
        private static UpdateableElement FadeRoutine(XElement xTipPosition, Vector2D tipPosition, XElement xElement, Sprite sprite, string sound, double volume, int repeatTimes)
        {
            UpdateableElement element;
            var xDefaultTime = xElement.Element("Opacity").Element("DefaultTime");
            var xFadeOut = xElement.Element("Opacity").Element("FadeOut");
            var xDuration = xElement.Element("AnimationDuration");
            // The sprite starts hidden, so a fading element is not drawn until the animation shows
            // it.
            sprite.IsVisible = false;
            if (xTipPosition != null)
            {
                tipPosition.X = Convert.ToDouble(xTipPosition.Element("X").Value);
                tipPosition.Y = Convert.ToDouble(xTipPosition.Element("Y").Value);
            }
            var start = Convert.ToDouble(xElement.Element("Opacity").Element("Start").Value);
            var end = Convert.ToDouble(xElement.Element("Opacity").Element("End").Value);
            var defaultTime = 0.0;
            if (xDefaultTime != null)
            {
                defaultTime = Convert.ToDouble(xElement.Element("Opacity").Element("DefaultTime").Value);
            }
            // Duration present, FadeOut absent: the overload without fadeOut, with the parsed
            // duration.
            if (xDuration != null && xFadeOut == null)
            {
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
                element = new FadeAnimation(sprite, tipPosition, start, end, defaultTime, sound, volume, repeatTimes, duration);
            }
            else if (xFadeOut != null && xDuration == null)
            {
                var fadeOut = Convert.ToBoolean(xElement.Element("Opacity").Element("FadeOut").Value);
                element = new FadeAnimation(sprite, tipPosition, start, end, defaultTime, fadeOut , sound, volume, repeatTimes, 0.035);
            }
            else if (xFadeOut != null && xDuration != null)
            {
                var fadeOut = Convert.ToBoolean(xElement.Element("Opacity").Element("FadeOut").Value);
	            var culture = new CultureInfo("en-US");
	            var duration = Convert.ToDouble(xDuration.Value, culture);
                new FadeAnimation(sprite, tipPosition, start, end, defaultTime, fadeOut, sound, volume, repeatTimes, 0.035);
                element = new FadeAnimation(sprite, tipPosition, start, end, defaultTime, fadeOut, sound, volume, repeatTimes, duration);
            }
            else
            {
                element = new FadeAnimation(sprite, tipPosition, start, end, defaultTime, sound, volume,repeatTimes, 0.035);
            }
            return element;
        }

        /// <summary>
        /// Subscribes before starting the load so the completion cannot be missed. On Tablet7 the
        /// path is "Content\&lt;Chapter&gt;\Pages.xml"; on other devices it is
        /// "&lt;Chapter&gt;\Pages.xml".
        /// </summary>
        public void LoadPages()
        {
            ManagerHelper.File.OnLoadFileCompleted += File_OnLoadFileCompleted;
				if (EvritroConstants.DeviceTypeCode == TabletDevice.Tablet7)
            ManagerHelper.File.LoadAsync(@"Content\" + _container.Chapter + @"\Pages.xml");

						else
							ManagerHelper.File.LoadAsync(_container.Chapter + @"\Pages.xml");
        }

        /// <summary>
        /// Detaches itself on the first completion it receives, so each LoadPages call gets one
        /// handling. The bytes are decoded as UTF-8 and parsed; if decoding, parsing or a
        /// subscriber throws, the exception is swallowed, and when the failure comes before the
        /// assignment _xdoc keeps its previous value and the ready event is not raised.
        /// </summary>
        private void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            ManagerHelper.File.OnLoadFileCompleted -= File_OnLoadFileCompleted;
            try
            {
	            var stringXml = Encoding.UTF8.GetString(e.FileStream, 0, e.FileStream.Length);

                _xdoc = XDocument.Parse(stringXml);
              
                // Raised only after _xdoc is assigned, so subscribers can call ReadPage right
                // away.
                if (_onPageReaderReady != null)
                {
                    _onPageReaderReady(this, new EventArgs());
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Signature of OnPageReaderReady handlers; the sender is the reader and the arguments are
        /// an empty EventArgs.
        /// </summary>
        public delegate void PageReaderReady(object sender, EventArgs e);
    }
}
