/*
 * Names the button actions, numbered from zero in the order listed.
 */
namespace Relativity
{
    public enum ButtonFunction
    {
        SF_A = 0,
        SF_LVL_MESSAGE,
        SU_Launch,
    }
}
