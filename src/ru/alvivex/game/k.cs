/*
 * Builds layer masks by setting bit n for each layer n: onlyIncluding(8) gives 256, and no layers
 * give 0.
 */
namespace ru.alvivex.game
{
    public static class k
    {
        public static class Layers
        {
            public static int onlyIncluding(params int[] layers)
            {
                var mask = 0;
                foreach (var layer in layers)
                {
                    mask |= 1 << layer;
                }

                return mask;
            }
        }
    }
}
