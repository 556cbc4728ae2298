/*
 * Two option values for messages: OK alone, or confirm with cancel.
 */
namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Shared
{
    public enum MessageOptions
    {
        OK,
        Confirm_Cancel
    }
}
