/// <summary>
/// The level's tutorial events: their names and completed flags by index, the global flag, the
/// event on screen ("" when none) and whether its animation runs.
/// </summary>
public struct TutorialStruct
{
    public string[] name_event;
    public int[] isCompleted;
    public int isGlobalCompleted;
    public string current_event;
    public bool is_anim_active;
}
