/// <summary>
/// The message types that Postmaster distributes; NR_OF_MESSAGE_TYPES stays last, since it sizes
/// the subscriber lists.
/// </summary>
public enum PMMessageType
{
    PM_LOGIN_COMPLETE,
    PM_CAMERA_EFFECTS,
    PM_CAMERA_FOV,
    PM_CAMERA_SHAKE,
    PM_GAME_AIMING_LINE,
    PM_GAME_FOCUSBAR,
    PM_GAME_ON_FIRE,
    PM_GAME_STREAKY,
    PM_GAME_TIMES_UP,
    PM_GUI_FOCUS_TOGGLE,
    PM_GUI_SHARED_ACTIVATE,
    PM_GUI_SHARED_DEACTIVATE,
    PM_UI_SHOW_MODAL,
    PM_UI_HIDE_MODAL,
    NR_OF_MESSAGE_TYPES
}
