/*
 * names the two button codes a single match responds to.
 */
namespace Relativity
{
    public enum SingleMatchButtons
    {
        QUIT = 3,
        CONTINUE = 5,
    }
}
