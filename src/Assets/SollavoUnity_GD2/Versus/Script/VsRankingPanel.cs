/*
 * Declares the VsRankingPanel class, which has no fields, methods or base class.
 */
namespace EvleRex
{
    public class VsRankingPanel
    {
    }
}
