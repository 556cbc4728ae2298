/*
 * Builds and runs a modal message box in the active scene. It draws a full-screen backdrop and a
 * centred panel with a line of text, then either one confirm button or a confirm and cancel pair.
 * Each static Show overload first returns if any ModalDialog is already in the scene's element
 * list. Otherwise it builds the dialog, adds it to the scene, registers it for updates, makes it
 * the scene's modal element and sets its text. Pressing a button swaps its image. Releasing it
 * hides the dialog, takes dialogs out of the scene and raises OnCloseMessageBox with Close or
 * Cancel set. The back button closes the dialog the same way but drops the subscribers first.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Shared
{
    public class ModalDialog : UpdateableElement
    {
        /// <summary>
        /// Signature of the close callback. Every raise in this class passes null as the sender, so
        /// handlers have to read the Close or Cancel flag on MessageBoxArgs instead.
        /// </summary>
        public delegate void CloseMessageBox(object sender, MessageBoxArgs e);
        /// <summary>
        /// Backing delegate for OnCloseMessageBox. The release handlers call it directly, and
        /// WarnBackButtonPressed sets it to null so no callback runs.
        /// </summary>
        private CloseMessageBox _closeMessageBox;
        public event CloseMessageBox OnCloseMessageBox
        {
            add
            {
                _closeMessageBox += value;
            }
            remove
            {
                _closeMessageBox -= value;
            }
        }
        private Sprite _background;
        private Sprite _box;
        private Sprite _confirm;
        private Sprite _content;
        /// <summary>
        /// The confirm label. ShowMessage(message, lblButton) writes its text, replacing the
        /// default caption.
        /// </summary>
        public Sprite _lblConfirm;
        private Sprite _cancel;
        private Sprite _lblCancel;

        /// <summary>
        /// The backdrop is built for both layouts. MessageOptions.OK picks the single-button panel,
        /// and any other option picks the confirm/cancel panel.
        /// </summary>
        public ModalDialog(MessageOptions desiredOption)
        {
            Name = "MessageBox";

            // Offset added to BackgroundNoScrollPriority so the dialog stacks above the backdrop,
            // which sits at +2. The panel is at +8, the text at +9, the buttons at +10 and the
            // button labels at +11.
            int inc = 8;
            _background = new Sprite("03-999-03-001", this);
            _background.Width = GameConstants.DefaultGameWidth;
            _background.Height = GameConstants.DefaultGameHeight;
            _background.CurrentPosition = new Vector2D(0, 0, PriorityHelper.BackgroundNoScrollPriority + 2);
            _background.Type = SpriteType.Modal;
            Sprites.Add(_background);

            if (desiredOption == MessageOptions.OK)
                SimpleMenu(inc);
            else
                ConfirmCancelMenu(inc);
        }

        /// <summary>
        /// Builds the two-button layout. It makes a 358x360 panel and a text area, then a confirm
        /// button above a cancel button, with a text label over each button that carries the press
        /// and release handlers.
        /// </summary>
        private void ConfirmCancelMenu(int inc)
        {
            _box = new Sprite("03-002-03-195", this);
            _box.Width = 358;
            _box.Height = 360;
            // Centres the panel on the default game size by subtracting half of its 358x360 size
            // from the screen centre.
            _box.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - (_box.Width / 2),
                                                GameConstants.DefaultGameHeight / 2 -(_box.Height / 2),
                                                PriorityHelper.BackgroundNoScrollPriority  + inc);
            _box.Type = SpriteType.Modal;
            Sprites.Add(_box);

            _content = new Sprite("", this);
            _content.FontSize = 38;
            _content.Width = 598;
            _content.Height = 608;
            // Clearing the resources leaves this as a text-only sprite with no image.
            _content.Resources.Clear();
            _content.Type = SpriteType.Text;
            _content.CurrentPosition = new Vector2D(_box.CurrentPosition.X + 10,
                                                    _box.CurrentPosition.Y + 15,
                                                    PriorityHelper.BackgroundNoScrollPriority + 1 + inc);
            _content.Text = "";
            _content.TextAlignment = TextAligment.Center;
            _content.Name += "ContentMessageBoxLabel";
            _content.FontColor = "#838c91";
            _content.FontType = "Segoe UI.ttf";
            Sprites.Add(_content);

            _confirm = new Sprite("03-002-03-196", this);
            // Adds a second resource so that Resources[1] exists for the pressed state the click
            // handlers switch to.
            _confirm.Resources.Add("03-002-03-196");
            _confirm.Width = 326;
            _confirm.Height = 93;
            // Centred horizontally in the panel. Its bottom edge sits 114 above the panel's
            // bottom, which leaves room for the cancel button below.
            _confirm.CurrentPosition = new Vector2D(_box.CurrentPosition.X + ((_box.Width / 2) - (_confirm.Width / 2)),
                                                    _box.CurrentPosition.Y + _box.Height - _confirm.Height - 114,
                                                    PriorityHelper.BackgroundNoScrollPriority + 2 + inc);
            _confirm.Type = SpriteType.Modal;
            _confirm.OnMouseLeave += _confirm_OnMouseLeave;
            Sprites.Add(_confirm);

            Dictionary<string, string> btnLbl = new Dictionary<string, string>();
            btnLbl.Add("en-US", "ABANDONAR PARTIDA");
            btnLbl.Add("pt-BR", "ABANDONAR PARTIDA ");
            
            _lblConfirm = new Sprite("", this);
            _lblConfirm.Width = _confirm.Width;
            _lblConfirm.Height = _confirm.Height;
            _lblConfirm.Type = SpriteType.Text;
            // The label is shifted 5 left and 4 down from its button and drawn one Z level above
            // it. The label, not the button, carries the click and release handlers.
            _lblConfirm.CurrentPosition = new Vector2D(_confirm.CurrentPosition.X - 5,
                                                        _confirm.CurrentPosition.Y + 4,
                                                        _confirm.CurrentPosition.Z + 1);
            _lblConfirm.FontSize = 40;
            _lblConfirm.Text = "";
            _lblConfirm.TextAlignment = TextAligment.Center;
            _lblConfirm.Name += "MessageBoxLabelConfirm";
            _lblConfirm.FontColor = "#ffffFF";
            _lblConfirm.FontType = "Segoe UI Bold.ttf";
            _lblConfirm.OnClick += _lblConfirm_OnClick;
            _lblConfirm.OnRelease += _lblConfirm_OnRelease;
            Sprites.Add(_lblConfirm);

            _cancel = new Sprite("03-002-03-197", this);
            _cancel.Resources.Add("03-002-03-197");
            _cancel.Width = 326;
            _cancel.Height = 93;
            // The cancel button's bottom edge sits 15 above the panel's bottom, so Y = panelY +
            // 360 - 108 = panelY + 252. The confirm button is at panelY + 360 - 93 - 114 = panelY
            // + 153.
            _cancel.CurrentPosition = new Vector2D(_box.CurrentPosition.X + ((_box.Width / 2) - (_cancel.Width / 2)),
                                                        _box.CurrentPosition.Y + _box.Height - (15 + _cancel.Height),
                                                        PriorityHelper.BackgroundNoScrollPriority + 2 + inc);
            _cancel.Type = SpriteType.Modal;
            _cancel.OnMouseLeave += _cancel_OnMouseLeave;
            Sprites.Add(_cancel);

            _lblCancel = new Sprite("", this);
            _lblCancel.Width = _cancel.Width;
            _lblCancel.Height = _cancel.Height;
            _lblCancel.Type = SpriteType.Text;
            _lblCancel.CurrentPosition = new Vector2D(_cancel.CurrentPosition.X - 5,
                                                        _cancel.CurrentPosition.Y - 6,
                                                        _cancel.CurrentPosition.Z + 1);
            _lblCancel.FontSize = 40;
            _lblCancel.Text = "";
            _lblCancel.TextAlignment = TextAligment.Center;
            _lblCancel.Name += "MessageBoxLabelConfirm";
            _lblCancel.FontColor = "#ffffFF";
            _lblCancel.FontType = "Segoe UI Bold.ttf";
            _lblCancel.OnClick += _lblCancel_OnClick;
            _lblCancel.OnRelease += _lblCancel_OnRelease;
            Sprites.Add(_lblCancel);

        }

        /// <summary>
        /// Cancel release restores the idle image, closes the dialog and raises the callback with
        /// Cancel = true.
        /// </summary>
        void _lblCancel_OnRelease(object sender, EventArgs e)
        {
            _cancel.CurrentResource = _cancel.Resources[0];
            Hide();
            Controller.Instance.ActiveScene.ModalElement = null;
            Controller.Instance.ActiveScene.Elements.Remove(this);

            // Takes other ModalDialog entries out of the scene's element list.
            for (int i = 0; i < Controller.Instance.ActiveScene.Elements.Count; i++)
            {
                if (Controller.Instance.ActiveScene.Elements[i] is ModalDialog)
                {
                    Controller.Instance.ActiveScene.Elements.RemoveAt(i);
                }
            }
            // The callback is raised after removal, so a handler can call Show again. Otherwise
            // Show would return early because this dialog would still be listed.
            if (_closeMessageBox != null)
            {
                _closeMessageBox(null, new MessageBoxArgs() { Cancel = true });
            }
        }


        /// <summary>
        /// Shows the pressed cancel image. It is restored on release or when the pointer leaves.
        /// </summary>
        void _lblCancel_OnClick(object sender, EventArgs e)
        {
            _cancel.CurrentResource = _cancel.Resources[1];
        }
       

        /// <summary>
        /// Restores the idle image when the pointer leaves, so an abandoned press does not leave
        /// the button looking pressed.
        /// </summary>
        void _cancel_OnMouseLeave(object sender, EventArgs e)
        {
            _cancel.CurrentResource = _cancel.Resources[0];
        }

        /// <summary>
        /// Builds the single-button layout: a 612x608 panel, a text area and one 566x114 confirm
        /// button with an "OK" label near the panel's bottom.
        /// </summary>
        private void SimpleMenu(int inc)
        {
            _box = new Sprite("03-003-03-134", this);
            _box.Width = 612;
            _box.Height = 608;
            _box.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - (_box.Width / 2),
                                                GameConstants.DefaultGameHeight / 2 - (_box.Height / 2),
                                                PriorityHelper.BackgroundNoScrollPriority + inc);
            _box.Type = SpriteType.Modal;
            Sprites.Add(_box);

            _content = new Sprite("", this);
            _content.FontSize = 38;
            _content.Width = 600;
            _content.Height = 608;
            _content.Resources.Clear();
            _content.Type = SpriteType.Text;
            _content.CurrentPosition = new Vector2D(_box.CurrentPosition.X + 10,
                                                    _box.CurrentPosition.Y + 15,
                                                    PriorityHelper.BackgroundNoScrollPriority + 1 + inc);
            _content.Text = "";
            _content.TextAlignment = TextAligment.Center;
            _content.Name += "ContentMessageBoxLabel";
            _content.FontColor = "#838c91";
            _content.FontType = "Segoe UI.ttf";
            Sprites.Add(_content);

            _confirm = new Sprite("03-003-03-133-001", this);
            // The pressed image, used at Resources[1] by the click handler.
            _confirm.Resources.Add("03-003-03-133-002");
            _confirm.Width = 566;
            _confirm.Height = 114;
            // The button's bottom edge sits 15 above the panel's bottom, so Y = panelY + 608 - 114
            // - 15 = panelY + 479.
            _confirm.CurrentPosition = new Vector2D(_box.CurrentPosition.X + ((_box.Width / 2) - (_confirm.Width / 2)),
                                                    _box.CurrentPosition.Y + _box.Height - _confirm.Height - 15,
                                                    PriorityHelper.BackgroundNoScrollPriority + 2 + inc);
            _confirm.Type = SpriteType.Modal;
            _confirm.OnMouseLeave += _confirm_OnMouseLeave;
            Sprites.Add(_confirm);

            _lblConfirm = new Sprite("", this);
            _lblConfirm.Width = 566;
            _lblConfirm.Height = 114;
            _lblConfirm.Type = SpriteType.Text;
            _lblConfirm.CurrentPosition = new Vector2D(_confirm.CurrentPosition.X - 5,
                                                        _confirm.CurrentPosition.Y - 6,
                                                        _confirm.CurrentPosition.Z + 1);
            _lblConfirm.FontSize = 40;
            // Default caption. The Show overloads that take lblButton replace it.
            _lblConfirm.Text = "OK";
            _lblConfirm.TextAlignment = TextAligment.Center;
            _lblConfirm.Name += "MessageBoxLabelConfirm";
            _lblConfirm.FontColor = "#ffffFF";
            _lblConfirm.FontType = "Segoe UI Bold.ttf";
            _lblConfirm.OnClick += _lblConfirm_OnClick;
            _lblConfirm.OnRelease += _lblConfirm_OnRelease;
            Sprites.Add(_lblConfirm);
        }


        /// <summary>
        /// Puts the confirm button back to its idle image when the pointer leaves.
        /// </summary>
        void _confirm_OnMouseLeave(object sender, EventArgs e)
        {
            _confirm.CurrentResource = _confirm.Resources[0];
        }

        /// <summary>
        /// Confirm release closes the dialog the same way as cancel but reports Close = true. It
        /// does not reset the button image.
        /// </summary>
        void _lblConfirm_OnRelease(object sender, EventArgs e)
        {
            Hide();
            Controller.Instance.ActiveScene.ModalElement = null;
            Controller.Instance.ActiveScene.Elements.Remove(this);

            for (int i = 0; i < Controller.Instance.ActiveScene.Elements.Count; i++)
            {
                if (Controller.Instance.ActiveScene.Elements[i] is ModalDialog)
                {
                    Controller.Instance.ActiveScene.Elements.RemoveAt(i);
                }
            }

            if (_closeMessageBox != null)
            {
                _closeMessageBox(null, new MessageBoxArgs() { Close = true });
            }
        }

        /// <summary>
        /// Switches to the pressed image only if it is not already shown, so repeated press events
        /// change nothing.
        /// </summary>
        void _lblConfirm_OnClick(object sender, EventArgs e)
        {
            if (_confirm.CurrentResource.Equals(_confirm.Resources[1]))
            {
                return;
            }
            _confirm.CurrentResource = _confirm.Resources[1];
        }

        /// <summary>
        /// Every overload runs in the same order: return if a dialog is present, build, add,
        /// register for updates, mark as modal, then set the text and show. A call made while a
        /// dialog is open is dropped, not queued, and its callback never runs.
        /// </summary>
        public static void Show(string message)
        {
            if (Controller.Instance.ActiveScene.Elements.Where(x => x is ModalDialog).Any())
            {
                return;
            }

            var modal = new ModalDialog(MessageOptions.OK);
            Controller.Instance.ActiveScene.Elements.Add(modal);
            Controller.Instance.ActiveScene.RegisterForUpdate(modal);
            Controller.Instance.ActiveScene.ModalElement = modal;

            modal.ShowMessage(message);
        }

        /// <summary>
        /// Same as Show(message), but the caller chooses the button layout.
        /// </summary>
        public static void Show(string message, MessageOptions desiredOptions) {
            if (Controller.Instance.ActiveScene.Elements.Where(x => x is ModalDialog).Any()) {
                return;
            }

            var modal = new ModalDialog(desiredOptions);
            Controller.Instance.ActiveScene.Elements.Add(modal);
            Controller.Instance.ActiveScene.RegisterForUpdate(modal);
            Controller.Instance.ActiveScene.ModalElement = modal;

            modal.ShowMessage(message);
        }

        /// <summary>
        /// The callback is subscribed before the dialog enters the scene, so it is attached before
        /// any button can be released.
        /// </summary>
        public static void Show(string message, CloseMessageBox returnEvent)
        {
            if (Controller.Instance.ActiveScene.Elements.Where(x => x is ModalDialog).Any())
            {
                return;
            }

            var modal = new ModalDialog(MessageOptions.OK);
            modal.OnCloseMessageBox += returnEvent;

            Controller.Instance.ActiveScene.Elements.Add(modal);
            Controller.Instance.ActiveScene.RegisterForUpdate(modal);
            Controller.Instance.ActiveScene.ModalElement = modal;

            modal.ShowMessage(message);
        }


        /// <summary>
        /// Always uses the OK layout. The second ShowMessage call sets the same text again and also
        /// sets the button caption.
        /// </summary>
        public static void Show(string message, CloseMessageBox returnEvent, string lblButton)
        {
            if (Controller.Instance.ActiveScene.Elements.Where(x => x is ModalDialog).Any())
            {
                return;
            }

            var modal = new ModalDialog(MessageOptions.OK);
            modal.OnCloseMessageBox += returnEvent;

            Controller.Instance.ActiveScene.Elements.Add(modal);
            Controller.Instance.ActiveScene.RegisterForUpdate(modal);
            Controller.Instance.ActiveScene.ModalElement = modal;

            modal.ShowMessage(message);
            modal.ShowMessage(message, lblButton);
        }
        /// <summary>
        /// Any layout with a custom caption. In the two-button layout the caption goes on the
        /// confirm label.
        /// </summary>
        public static void Show(string message, CloseMessageBox returnEvent, string lblButton, MessageOptions desiredOptions) {
            if (Controller.Instance.ActiveScene.Elements.Where(x => x is ModalDialog).Any()) {
                return;
            }

            var modal = new ModalDialog(desiredOptions);
            modal.OnCloseMessageBox += returnEvent;

            Controller.Instance.ActiveScene.Elements.Add(modal);
            Controller.Instance.ActiveScene.RegisterForUpdate(modal);
            Controller.Instance.ActiveScene.ModalElement = modal;

            modal.ShowMessage(message);
            modal.ShowMessage(message, lblButton);
        }



        /// <summary>
        /// Any layout with a callback and the default caption, which is empty in the two-button
        /// layout.
        /// </summary>
        public static void Show(string message, CloseMessageBox returnEvent, MessageOptions desiredOptions) {
            if (Controller.Instance.ActiveScene.Elements.Where(x => x is ModalDialog).Any()) {
                return;
            }

            var modal = new ModalDialog(desiredOptions);
            modal.OnCloseMessageBox += returnEvent;

            Controller.Instance.ActiveScene.Elements.Add(modal);
            Controller.Instance.ActiveScene.RegisterForUpdate(modal);
            Controller.Instance.ActiveScene.ModalElement = modal;

            modal.ShowMessage(message);
        }

        /// <summary>
        /// Sets the body text and makes the backdrop, panel, confirm button and text visible.
        /// </summary>
        public void ShowMessage(string message)
        {
            _content.Text = message;
            Show();
        }


        /// <summary>
        /// Also replaces the confirm label's text before showing.
        /// </summary>
        public void ShowMessage(string message, string lblButton)
        {
            _content.Text = message;
            _lblConfirm.Text = lblButton;
            Show();
        }


        void _confirm_OnClick(object sender, EventArgs e)
        {
            Hide();
            Controller.Instance.ActiveScene.ModalElement = null;
            Controller.Instance.ActiveScene.Elements.Remove(this);
            
            for (int i = 0; i < Controller.Instance.ActiveScene.Elements.Count; i++)
            {
                if (!(Controller.Instance.ActiveScene.Elements[i] is ModalDialog))
                {
                    Controller.Instance.ActiveScene.Elements.RemoveAt(i);
                }


            }
            if (_closeMessageBox != null)
            {
                _closeMessageBox(null, new MessageBoxArgs() { Close = true });
            }
        }

        /// <summary>
        /// Closes without notifying anyone. Subscribers are dropped before removal, so no
        /// OnCloseMessageBox handler runs after a back press.
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();

            _closeMessageBox = null;
            Hide();
            Controller.Instance.ActiveScene.ModalElement = null;
            Controller.Instance.ActiveScene.Elements.Remove(this);

            for (int i = 0; i < Controller.Instance.ActiveScene.Elements.Count; i++)
            {
                if (Controller.Instance.ActiveScene.Elements[i] is ModalDialog)
                {
                    Controller.Instance.ActiveScene.Elements.RemoveAt(i);
                }


            }

            
        }

        /// <summary>
        /// Turns off the backdrop, panel, confirm button and body text.
        /// </summary>
        private void Hide()
        {
            _background.IsVisible = false;
            _box.IsVisible = false;
            _confirm.IsVisible = false;
            _content.IsVisible = false;

        }
      
        private void Show()
        {
            _background.IsVisible = true;
            _box.IsVisible = true;
            _confirm.IsVisible = true;
            _content.IsVisible = true;
        }


       
    }
}
