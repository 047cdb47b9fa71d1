/*
 * Gathers the enums of the VREasy namespace, one per option kind such as animation, input, grab,
 * selector or headset type. Each value is implicitly numbered from zero in declared order, so
 * reordering members changes the integer behind each name.
 */
namespace VREasy
{
    #region Enums

    public enum ANIMATION_TYPE { LEGACY, ANIMATOR }
    public enum ANIMATOR_PARAMETER_TYPE { FLOAT, INT, BOOL, TRIGGER }
    public enum CROSSHAIR_TYPE { SINGLE_SPRITE, DUAL_SPRITE }
    public enum DISPLAY_IMAGE_TYPE { SPRITE, TEXTURE }
    /// <summary>
    /// Buttons are grouped by SteamVR right controller, SteamVR left controller, then Oculus;
    /// inserting a member shifts the values of every member after it.
    /// </summary>
    public enum GENERIC_VR_BUTTON
    {
        STEAMVR_RIGHT_CONTROLLER_MENU,
        STEAMVR_RIGHT_TRACKPAD_PRESS,
        STEAMVR_RIGHT_TRACKPAD_TOUCH,
        STEAMVR_RIGHT_TRIGGER_TOUCH,

        STEAMVR_LEFT_CONTROLLER_MENU,
        STEAMVR_LEFT_TRACKPAD_PRESS,
        STEAMVR_LEFT_TRACKPAD_TOUCH,
        STEAMVR_LEFT_TRIGGER_TOUCH,

        OCULUS_ONE,
        OCULUS_THREE,

        OCULUS_PRIMARY_THUMB_STICK_PRESS,
        OCULUS_SECONDARY_THUMB_STICK_PRESS,

        OCULUS_PRIMARY_THUMB_STICK_TOUCH,
        OCULUS_SECONDARY_THUMB_STICK_TOUCH,

        OCULUS_PRIMARY_INDEX_TRIGGER,
        OCULUS_SECONDARY_INDEX_TRIGGER
    }
    /// <summary>
    /// Mixes held states such as IS_TOUCHING with one-shot down and up events for the same buttons.
    /// </summary>
    public enum GOOGLEVR_CONTROLLER_INPUT
    {
        IS_TOUCHING,

        APP_BUTTON,

        HOME_BUTTON_STATE,
        HOME_BUTTON_DOWN,

        TOUCH_DOWN,
        TOUCH_UP,

        CLICK_BUTTON,
        CLICK_BUTTON_DOWN,
        CLICK_BUTTON_UP,

        APP_BUTTON_DOWN,
        APP_BUTTON_UP
    }
    public enum GRAB_TYPE { SLIDE, DRAG, ROTATE }
    public enum HOTSPOT_TYPE { LOAD_LOCATION, INFO }
    public enum LIGHTMAP_STATE { LIGHTMAP1, LIGHTMAP2 }
    public enum PANORAMA_MODE { IMAGE, VIDEO }
    public enum PLAY_ACTION { PLAY, STOP, TOGGLE }
    public enum STEREOSCOPIC_MODE { IMAGE, VIDEO }
    public enum SWITCH_TYPE { MESH, MATERIAL, TEXTURE, SPRITE, CUSTOM }
    public enum VRBUTTON_COLLIDER_TYPE { BOX, MESH, SPHERE, CAPSULE }
    public enum VRBUTTON_REFRESH_TYPE { NORMAL, STICKY, BILLBOARD }
    public enum VRELEMENT_FACE_DIRECTION { UP, FORWARD }
    /// <summary>
    /// The eight element kinds run from BUTTON_2D at zero to PANORAMA_VIEW at seven.
    /// </summary>
    public enum VRELEMENT_TYPE { BUTTON_2D, BUTTON_3D, DISPLAY_BUTTON, GUI_BUTTON, TOGGLE_BUTTON, TRIGGER_AREA, SLIDER, PANORAMA_VIEW }
    public enum VRLOCOMOTION_INPUT { UNITY_INPUT, GENERIC_VR_CONTROLLER, STEAM_CONTROLLER, MOBILE_TILT, TRIGGER }
    /// <summary>
    /// NONE is zero, so a default value of this type reads as no validation error.
    /// </summary>
    public enum VROBJECTBUTTON_VALIDATE_ERROR { NONE, ALREADY_VROBJECTBUTTON, NEEDS_COLLIDER }
    public enum VRSELECTOR_TYPE { SIGHT, POINTER, TOUCH }
    public enum VR_HMD { OCULUS, GEAR_VR, GOOGLE_VR, HTC_VIVE }
    public enum X_AXIS_TYPE { TRANSLATE, ROTATE }

    #endregion
}
