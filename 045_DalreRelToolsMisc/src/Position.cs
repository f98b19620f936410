/*
 * Pairs two integers, s and e, which the constructor sets and which stay public and writable.
 */
namespace DalreRel.Tools.Misc
{
    public class Position
    {
        public int s;
        public int e;
        public Position(int in_s, int in_e)
        {
            s = in_s;
            e = in_e;
        }
    }
}
