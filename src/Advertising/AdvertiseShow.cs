/*
 * Shows rewarded videos and saves the no-ads choice. ShowVideo logs the place and timer, then
 * turns the video's watched flag into a Result for the caller. DisableAdvertise writes 1 under
 * "Advertise.Disabled" through the data service and saves immediately. NoInternet is static and
 * needs no instance.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Ads;
using Advertising.Enums;
using UnityEngine;

namespace Advertising {

    /// <summary>
    /// Shows the ad network's rewarded videos; DisableAdvertise saves that the player bought no
    /// more ads.
    /// </summary>
    public class AdvertiseShow {

        private readonly IDataService _dataService;

        public AdvertiseShow(IDataService dataService) {
            _dataService = dataService;
        }

        public static bool NoInternet() {
            // Returns true only when the network is NotReachable, so either carrier data or a
            // local network counts as online.
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public void ShowVideo(string place, Action<Result> onComplete, string blockingTimer) {
            D.Log("[Unity] AdvertiseShow: ShowVideo: place = ", place, ", timer = ", blockingTimer);
            // A watched video maps to Success. Anything else maps to Failed.
            RewardedVideo.Show(place, watched => onComplete(watched ? Result.Success : Result.Failed));
        }

        public void DisableAdvertise() {
            D.Log("[Unity] AdvertiseShow: DisableAdvertise");
            _dataService.SetInt("Advertise.Disabled", 1);
            _dataService.Save();
        }
    }
}
