using UnityEngine;

/// <summary>
/// The gender of the user.
/// </summary>
public enum AdGender
{
    UNKNOWN,
    MALE,
    FEMALE
}

/// <summary>
/// The orientation of the ad.
/// </summary>
public enum AdOrientation
{
    HORIZONTAL,
    VERTICAL
}

/// <summary>
/// The horizontal position of the ad.
/// </summary>
public enum AdHorizontalPosition
{
    CENTER_HORIZONTAL,
    LEFT,
    RIGHT
}

/// <summary>
/// The vertical position of the ad.
/// </summary>
public enum AdVerticalPosition
{
    CENTER_VERTICAL,
    TOP,
    BOTTOM
}

/// <summary>
/// The size of the ad.
/// </summary>
public enum AdSize
{
    /// <summary>
    /// Each member's integer is its position, starting with BANNER at 0, so reordering changes the
    /// values.
    /// </summary>
    BANNER,
    IAB_MRECT,
    IAB_BANNER,
    IAB_LEADERBOARD,
    SMART_BANNER
}

/// <summary>
/// The month.
/// </summary>
public enum AdMonth
{
    /// <summary>
    /// Members count from 0 in declaration order, so JANUARY is 0 and MARCH is 2, one below the
    /// calendar month.
    /// </summary>
    JANUARY,
    FEBRUARY,
    MARCH,
    APRIL,
    MAY,
    JUNE,
    JULY,
    AUGUST,
    SEPTEMBER,
    OCTOBER,
    NOVEMBER,
    DECEMBER
}

/// <summary>
/// The mockup style.
/// </summary>
public enum AdMockupStyle
{
    DARK,
    LIGHT
}
