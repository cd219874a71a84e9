/*
 * Six named pop-up message outcomes, OK through CLOSED, numbered from zero.
 */
namespace Cyvalin.PopUp
{
    public enum MessageState
    {
        OK, YES, NO, REMIND, DECLINED, CLOSED
    }
}
