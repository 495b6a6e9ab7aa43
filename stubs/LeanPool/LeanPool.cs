// Stand-in for the Lean Pool asset: the game imports the namespace but calls nothing in it.
namespace Lean.Pool
{
    public static class LeanPool
    {
    }
}
