/*
 * Declares enumerations only: action slots for gameplay and for menus, the kinds and parts of a
 * gamepad control (buttons, d-pad, sticks, triggers), and button kinds and axes named with a DI
 * prefix.
 */
namespace InputFunctions
{
    /// <summary>
    /// Values are implicit and numbered from zero in declaration order (UpKey is 0, JumpKey is 4),
    /// so inserting or reordering members changes every later number.
    /// </summary>
    public enum KeyIndex
    {
        UpKey,
        DownKey,
        LeftKey,
        RightKey,
        JumpKey,
        ShootWeapon,
        WeaponBuy,
        WeaponLeft,
        WeaponRight,
        PowerupHealth,
        AimDiagUp,
        AimDiagDown,
        Weapon1,
        Weapon2,
        Weapon3
    } //KeyIndex

    public enum MenuKeyIndex
    {
        UpKey,
        DownKey,
        LeftKey,
        RightKey,
        ConfirmKey,
        CancelKey,
        PauseKey,
    } //MenuKeyIndex

    /// <summary>
    /// None is 0, so it is the value an unassigned ButtonType field holds.
    /// </summary>
    public enum ButtonType
    {
        None,           //if no Kind of Button specified
        Button,         
        DPad,
        Stick,
        Trigger        
    } //ButtonType

    public enum ButtonEnum
    {
        A,
        B,
        Back,
        BigButton,
        LeftShoulder,
        LeftStick,
        RightShoulder,
        RightStick,
        Start,
        X,
        Y
    } //ButtonEnum

    public enum DPadDirection
    {
        Up,
        Down,
        Left,
        Right
    } //DPadDirection

    public enum StickIndex
    {
        Left,
        Right //types of StickIndex
    } //StickIndex

    public enum StickAxis
    {
        X,
        Y
    } //StickAxis

    public enum StickDirection
    {
        Negative,
        Positive
    } //StickDirection

    public enum TriggerEnum
    {
        Left,
        Right
    } //TriggerEnum

    public enum DIButtonType
    {
        None,
        Button,
        SwitchPOV,
        Axis
    } //DIButtonType

    public enum DIDefaultAxis
    {
        None,
        X,
        Y,
        Z,
        RotationX,
        RotationY,
        RotationZ,
        SliderLeft,
        SliderRight
    } //DIDefaultAxis
}
