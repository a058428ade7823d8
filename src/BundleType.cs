/// <summary>
/// Groups of asset bundles; a bundle belongs to the group its name starts with ("shared_…").
/// levelaudio1 is 11 and the chapter groups follow it, so (BundleType)(10 + chapter) picks a
/// chapter's audio and animation bundles. The level scene groups count on from levelscene1 in the
/// same way. wave_0_3 stays last, as the loops over all groups end there.
/// </summary>
public enum BundleType
{
    shared = 0,
    loading = 1,
    bstatic = 2,
    bdynamic = 3,
    start = 4,
    loginaudio = 5,
    uiaudio = 6,
    gameaudio = 7,
    anim_begin = 8,
    anim_end = 9,
    model = 10,

    //第一章
    levelaudio1 = 11,

    //第一章场景
    levelscene1 = 31,

    wave_0_3 = 51
}
