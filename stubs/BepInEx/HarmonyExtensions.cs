// Stand-in for what the mod loader's Harmony build (HarmonyX) adds to Lib.Harmony: UnpatchSelf
// hands on to Lib.Harmony's UnpatchAll for this instance's id.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}
