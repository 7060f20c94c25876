/*
 * Holds the display names of known player models and decides whether a given model name counts as
 * an R_volution player.
 */
namespace Assets.Scripts.Business
{
    internal static class RvolutionPlayerModels
    {
        public const string Player4KHDR = "Zappiti 4K HDR";
        public const string PlayerNeo = "Zappiti Player Neo";
        public const string PlayerReference = "Zappiti Player Reference";
        public const string PlayerSignature = "Zappiti Player Signature";
        public const string PlayerOne = "R_volution PlayerOne";
        public const string Player8K = "R_volution PlayerOne 8K";
        public const string PlayerRvolutionMini = "R_volution PlayerMini";
        public const string PlayerPro8K = "R_volution PlayerPro 8K";
        public const string PlayerZidoo = "Zidoo";

        public static bool IsPlayerRvolution(string name)
        {
            // The bare brand name matches in any casing, so "R_VOLUTION" returns true. A null name
            // throws here.
            if (name.ToLowerInvariant() == "r_volution")
                return true;

            // Model names must match exactly, including case. PlayerZidoo is left out, so "Zidoo"
            // falls through and returns false.
            switch (name)
            {
                case Player8K:
                case PlayerReference:
                case PlayerOne:
                case Player4KHDR:
                case PlayerSignature:
                case PlayerRvolutionMini:
                case PlayerNeo:
                case PlayerPro8K:
                    return true;
            }
            return false;
        }
    }
}
