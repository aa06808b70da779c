/// <summary>
/// Declares integer-backed enums for camera capture, license checks, plus-button styling, activity
/// results, dialog results, months, banner sizes and in-app resolution. Every member has an
/// explicit value, so casting an int to one of these types gives the member with that number.
/// </summary>
public enum AN_CameraCaptureType
{
    Thumbnail = 0,
    FullSizePhoto = 1,
}

public enum AN_LicenseRequestResult
{
    RESULT_LICENSED = 0,
    RESULT_RETRY = 1,
    RESULT_NOT_LICENSED = 2,
    ERROR_CHECK_IN_PROGRESS = 3,
    ERROR_INVALID_PACKAGE_NAME = 4,
    ERROR_INVALID_PUBLIC_KEY = 5,
    ERROR_MISSING_PERMISSION = 6,
    ERROR_NON_MATCHING_UID = 7,
    ERROR_NOT_MARKET_MANAGED = 8,
    ERROR_UNKNOWN = 9,
}

public enum AN_PlusBtnAnnotation
{
    ANNOTATION_NONE = 0,
    ANNOTATION_BUBBLE = 1,
    ANNOTATION_INLINE = 2,
}

public enum AN_PlusBtnSize
{
    SIZE_SMALL = 0,
    SIZE_MEDIUM = 1,
    SIZE_TALL = 2,
    SIZE_STANDARD = 3,
}

/// <summary>
/// RESULT_OK is -1, so default(AdroidActivityResultCodes) and an unset field read as
/// RESULT_CANCELED, not OK.
/// </summary>
public enum AdroidActivityResultCodes
{
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
}

public enum AndroidCameraImageFormat
{
    JPG = 0,
    PNG = 1,
}

public enum AndroidDialogResult
{
    YES = 0,
    NO = 1,
    RATED = 2,
    REMIND = 3,
    DECLINED = 4,
    CLOSED = 5,
}

/// <summary>
/// JANUARY is 0, so each value is the month number minus one; for example (AndroidMonth)11 is
/// DECEMBER.
/// </summary>
public enum AndroidMonth
{
    JANUARY = 0,
    FEBRUARY = 1,
    MARCH = 2,
    APRIL = 3,
    MAY = 4,
    JUNE = 5,
    JULY = 6,
    AUGUST = 7,
    SEPTEMBER = 8,
    OCTOBER = 9,
    NOVEMBER = 10,
    DECEMBER = 11,
}

/// <summary>
/// No member is 0, so default(GADBannerSize) holds a value with no name.
/// </summary>
public enum GADBannerSize
{
    BANNER = 1,
    SMART_BANNER = 2,
    FULL_BANNER = 3,
    LEADERBOARD = 4,
    MEDIUM_RECTANGLE = 5,
}

public enum GADInAppResolution
{
    RESOLUTION_SUCCESS = 0,
    RESOLUTION_FAILURE = 1,
    RESOLUTION_INVALID_PRODUCT = 2,
    RESOLUTION_CANCELLED = 3,
}
