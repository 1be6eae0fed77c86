/*
 * When the object awakes, asks a web service for the device's approximate latitude and longitude
 * as JSON and keeps them as strings on a shared instance. It then asks WeatherController to update
 * its weather.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LocationManager : MonoBehaviour
{
    #region Fields
    public static LocationManager Instance;
    LocationData IP_Location;
    #endregion
    public LocationData GetLocation() {
        return IP_Location;
    }
    void Awake() {
        Instance = this;
        GetLocationData();
    }
    public void GetLocationData() {
        StartCoroutine(IP_location());
    }
    IEnumerator IP_location() {
        WWW www = new WWW("http://www.ip-api.com/json");
        yield return www;
        if(!string.IsNullOrEmpty(www.error)){
            // A request error clears both fields, which WeatherController.UpdateWeather reads as
            // no location.
            IP_Location.lat = IP_Location.lon = null;
        }
        else {
            RecoverLocation(www.text);
        }
        www.Dispose();
        WeatherController.Instance.UpdateWeather();
    }
    void RecoverLocation(string www) {
        JSONNode main = JSON.Parse(www);
        // Only a success status writes the fields; any other status leaves them as they were.
        if(main["status"].Value.Equals("success")) {
            IP_Location.lat = main["lat"].Value;
            IP_Location.lon = main["lon"].Value;
        }
        else if(main["status"].Value.Equals("fail")) {
        }
    }
    [System.Serializable]
    public struct LocationData {
        public string lat, lon;
    }
}
