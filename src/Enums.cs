/// <summary>
/// Plain enumerations with no behavior of their own; each value takes its declaration order, so
/// AN_Bool.Yes is 0 and No is 1.
/// </summary>
public enum AN_Bool  {
	Yes,
	No
}


public enum AN_LicenseRequestResult  {
	RESULT_LICENSED,
	RESULT_RETRY,
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,
	ERROR_NOT_MARKET_MANAGED,
	ERROR_UNKNOWN
}

public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto
}


public enum AN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}
