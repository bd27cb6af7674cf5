/*
 * Lists the kinds of campaign; a single match is the only one.
 */
namespace Relativity
{
    public enum Campaigns
    {
        SingleMatch,
    }
}
