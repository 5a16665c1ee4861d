using UnityEngine;

namespace ChartboostSDK
{
    /// <summary>
    /// Values follow the SDK's error codes. ImpressionAlreadyVisible is fixed at 8, so code 7 is
    /// skipped and the entries after it continue from 9.
    /// </summary>
    public enum CBImpressionError
    {
        Internal,                                  // An unexpected error occurred within the Chartboost Mobile SDK.
        InternetUnavailable,                       // There was no connection detected.
        TooManyConnections,                        // Too many HTTP connections were already open.
        WrongOrientation,                          // Wrong orientation for requested ad format.
        FirstSessionInterstitialsDisabled,         // Interstitial ads cannot appear in the first user session.
        NetworkFailure,                            // A networking error occurred, such as an HTTP error code or a timeout.
        NoAdFound,                                 // There is no ad available for the given request.
        ImpressionAlreadyVisible = 8,              // An ad is already visible on-screen.
        NoHostActivity,                            // Activity context was not provided.
        UserCancellation,                          // Ad closed via the user backing out of an interstitial display.
        InvalidLocation,                           // Location is invalid.
        VideoUnAvailable,                          // Video(s) unavailable for Caching/Playing
        VideoIdMissing,                            // Missing Video Id ad markup
        ErrorPlayingVideo,                         // Video playback error
        InvalidResponse,                           // Invalid response from server
        AssetsDownloadFailure,                     // Required assets failed to download. e.g. image asset
        /// <summary>
        /// No description given; meaning is not stated here.
        /// </summary>
        ErrorCreatingView,
        ErrorDisplayingView        
    }
}
