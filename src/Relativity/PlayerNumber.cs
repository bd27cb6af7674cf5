/*
 * one player number, Pl1, with value 0
 */
namespace Relativity
{
    public enum PlayerNumber
    {
        Pl1 = 0,
    }
}
