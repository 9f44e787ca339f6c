/*
 * Enumerations for ad request metadata (education, gender, marital status), ad orientation and
 * zone types, in-app-purchase engagement kinds, and publisher-services notification and status
 * values. Only the two [Flags] enums set explicit values. Every other enum numbers its members in
 * declaration order, starting at zero.
 */
using System;

namespace AdColony
{
    public enum AdMetadataEducationLevelType
    {
        /// <summary>
        /// Unknown comes first, so it is the zero value that an unassigned field of this type
        /// holds.
        /// </summary>
        Unknown,
        GradeSchool,
        SomeHighSchool,
        HighSchool,
        SomeCollege,
        AssociateDegree,
        BachelorDegree,
        GraduateDegree,
    }

    public enum AdMetadataGenderType
    {
        Unknown,
        Male,
        Female,
    }

    public enum AdMetadataMaritalStatusType
    {
        Unknown,
        Single,
        Married,
    }

    public enum AdOrientationType
    {
        AdColonyOrientationPortrait,
        AdColonyOrientationLandscape,
        AdColonyOrientationAll,
    }

    public enum AdZoneType
    {
        AdColonyZoneTypeInterstitial,
        AdColonyZoneTypeBanner,
        AdColonyZoneTypeNative,
    }

    public enum AdsIAPEngagementType
    {
        AdColonyIAPEngagementEndCard,
        AdColonyIAPEngagementOverlay,
    }

    /// <summary>
    /// Toast and Modal sit on separate bits, so Toast | Modal is 3 and None (0) means neither.
    /// </summary>
    [Flags]
    public enum PubServicesNotificationType
    {
        None = 0,
        Toast = 1,
        Modal = 2,
    }

    [Flags]
    public enum PubServicesPushNotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 3,
    }

    public enum PubServicesStatusType
    {
        Unknown,
        Unavailable,
        Connecting,
        Available,
        Invisible,
        Maintenance,
        Disabled,
        Banned,
    }
}
