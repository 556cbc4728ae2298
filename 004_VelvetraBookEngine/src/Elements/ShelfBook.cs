/*
 * Shows one book on a shelf as a clickable element. The constructor builds a cover sprite from the
 * book's cover image and, depending on the book's availability, a localized badge sprite layered
 * over the cover. A click passes the book back to the owning Shelf through SelectedBook.
 */
using System.Collections.Generic;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.Services;

namespace Velvetra.Book.Engine.Elements
{
    public class ShelfBook : UpdateableElement
    {

        private Sprite _sprite;

        /// <summary>
        /// Kept so Click can hand the same book object back to the parent shelf.
        /// </summary>
        private Device.Engine.Services.Book _book;

        private Shelf _parent;

        public ShelfBook(Device.Engine.Services.Book book, Vector2D position, Shelf parent)
        {
            _parent = parent;
            _book = book;


            // Rewrites the caller's book object in place, so later users of the cover path also
            // get forward slashes; "covers\a.png" becomes "covers/a.png".
            book.CoverImageUrl = book.CoverImageUrl.Replace("\\", "/");

            _sprite = new Sprite(book.CoverImageUrl, this);
            // Appends the sum of the coordinates plus "book"; position (200, 40) appends
            // "240book".
            _sprite.Name += (position.X + position.Y) + "book";


            // Fixed layout size for every shelf book, whatever the size of the cover image.
            Width = 168;
            Height = 201;

            // The cover sits at depth 3; the badges below use depth 4, offset by (60, 100) from
            // the same position.
            CurrentPosition = new Vector2D(position.X, position.Y, 3);
            //esta em memoria

            Sprites.Add(_sprite);

            // Only AVAILABLE and DONATION add a badge; any other availability code leaves just the
            // cover.
            switch (book.AvailabilityCode)
            {
                    //esta disponivel para a compra


                case AvailabilityCode.AVAILABLE:
                    {
                        //ve se o livro eh gratis
                        if( book.Price == 0 && ManagerHelper.Configuration.GetValue("DownloadedBook"+book.Volume) != null && ManagerHelper.Configuration.GetValue("DownloadedBook" + book.Volume).Value != "1" )
                        { 

                        // Reached only for a price of 0 with a stored "DownloadedBook" plus volume
                        // setting whose value is not "1"; with no stored setting the condition is
                        // false and no badge is added.
                        var dictpath = new Dictionary<string, List<string>>();

                        // Keys are culture names, each mapping to the list of resources
                        // LocalizedSprite uses for that language.
                        dictpath.Add("pt-BR", new List<string> { "02-999-03-083-001" });
                        dictpath.Add("en-US", new List<string> {"02-999-03-083-002"});

                            var locsprite = new LocalizedSprite(dictpath, this);
                            locsprite.Width = 112;
                            locsprite.Height = 114;
                            locsprite.CurrentPosition = new Vector2D(position.X + 60, position.Y + 100, 4);
                            locsprite.IsVisible = true;
                            locsprite.Type = SpriteType.STANDALONE;

                            Sprites.Add(locsprite);
                        }

                    }
                    break;

                    //esta disponivel para doação
                case AvailabilityCode.DONATION:
                    {

                        // Donation books always get their badge, with no price or configuration
                        // check.
                        var dictpath = new Dictionary<string, List<string>>();

                        dictpath.Add("pt-BR", new List<string> { "02-999-03-084-001" });
                        dictpath.Add("en-US", new List<string> { "02-999-03-084-002" });

                        var locsprite = new LocalizedSprite(dictpath, this);
                        locsprite.Width = 112;
                        locsprite.Height = 114;
                        locsprite.CurrentPosition = new Vector2D(position.X + 60, position.Y + 100, 4);
                        locsprite.Type = SpriteType.STANDALONE;
                        locsprite.IsVisible = true;

                        Sprites.Add(locsprite);                   
                    }
                    break;
            }
             
        }


        public override void Click(Vector2D position)
        {
            base.Click(position);

            // On device type code 2 the "covers" sprite is removed from the game page before the
            // shelf is notified.
            if (EvritroConstants.DeviceTypeCode == 2)
                Controller.Instance.GamePage.RemoveSprite("covers", null, null);

            _parent.SelectedBook(_book);

        }
        
    }
}
