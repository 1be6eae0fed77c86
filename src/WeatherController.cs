/*
 * Decides the weather and time of day shown in the scene and places the sun, moon and stars.
 * UpdateWeather, which LocationManager calls after its request, fetches the weather for the
 * coordinates or picks one at random, and stores it in Weather. UpdateWeatherConditions pushes the
 * time period and Weather into WeatherData, then positions sky objects and applies effects. Init
 * must follow Awake. Process runs an optional demo timelapse before moving the clouds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AdmobAdLib;
using System.Linq;

public partial class WeatherController : MonoBehaviour
{
    #region Fields
    public static WeatherController Instance;
    [System.Serializable] public struct WeatherParticlesDictionary {
        public string key;
        public ParticleSystem value;
    }    
    [Header("Encode forecast data")]
    public List<string> Clouds;
    public List<string> Rain;
    public List<string> Snow;
    public List<string> Thunder;
    public List<string> Fog;

    [Header("Clouds controller script (optional)")]
    public CloudsControler CloudsCtr;

    [Header("Backgroud sprite as Sky")]
    public SpriteRenderer Sky;

    [Header("Weather effects")]
    public List<WeatherParticlesDictionary> WeatherParticlesList;
    public ThunderController ThunderCtr;

    [Header("Sky objects")]    
    public Transform Sun_obj;
    public Transform Moon_obj;
    public ParticleSystem Stars_particle;
    float screen_half_width;
    public float max_height;
    public float x_padding;

    [Header("Light sources")]
    public Light GeneralLight;
    public Light ForegroundLight;
    
    [Header("Debug fields")]
    public LocationManager.LocationData location_data;
    public WeatherConditions Weather;
    public WeatherConditions ActualWeather;
    /// <summary>
    /// actual is true while real weather is shown. randomised marks that the current change hour
    /// has already rerolled, so randomise is true for one call only.
    /// </summary>
    bool actual = true;
    bool randomised, randomise;
    public bool DemoTimelapse;
    [Range(0f, 0.5f)] public float Timelapse_speed;
    [Range(2f, 6f)] public float WeatherChangePeriod;
    [Range(0f, 1f)] public float Transition_time;
    [SerializeField] float _hour, _minutes;    
    public struct TimeBounds {
        public float start, end;
        public TimeBounds(float _start, float _end) {
            this.start = _start;
            this.end = _end;
        }
    }
    /// <summary>
    /// Hours are decimals, with minutes as a fraction of an hour. Night wraps past midnight and is
    /// never tested directly; GetTimePeriod returns it for any time outside the other ranges.
    /// </summary>
    TimeBounds EarlyInTheMorning    = new TimeBounds(4.5f,   5f);
    TimeBounds Morning              = new TimeBounds(   5f,   7f);
    TimeBounds Day                  = new TimeBounds(   7f,  18f);
    TimeBounds Evening              = new TimeBounds(  18f,  20f);
    TimeBounds Twilight             = new TimeBounds(  20f, 21.5f);
    TimeBounds Night                = new TimeBounds(21.5f, 4.5f);

    [System.Serializable] public struct SkyObject {
        public Vector2 position;
        public bool enabled;
    }
    SkyObject Sun, Moon;
    
    float bad_weather_chance = 0.4f, thunder_chance = 0.6f, ligt_rain_chance = 0.4f;
    public enum WeatherConditions {
        Clear, Clouds, Rain, RainShower, Thunderstorm, Fog, Snow
    }
    public enum TimePeriod {
        EarlyInTheMorning, Morning, Day, Evening, Twilight, Night
    }
    public WeatherConditionsData WeatherData = new WeatherConditionsData();
    Dictionary<string, ParticleSystem> WeatherParticles = new Dictionary<string, ParticleSystem>();
    #endregion
    void Awake() {
        Instance = this;

        // get screen width
        screen_half_width = GetScreen.width / 2f;
        // Dictionary.Add throws on a repeated key, so each key in WeatherParticlesList must be
        // unique.
        foreach(WeatherParticlesDictionary i in WeatherParticlesList)
            WeatherParticles.Add(i.key, i.value);
    }
    public void Init() {
        // at first init just by actual time
        UpdateWeatherConditions(-1, -1, false);  

        if(CloudsCtr) CloudsCtr.Init();
    }

    void Timelapse() {

        if(DemoTimelapse) {
            // On the first timelapse call the real weather is saved and the clock is reset to
            // 0:00.
            if(actual) {
                ActualWeather = Weather;
                actual = false;
                _hour = 0; _minutes = 0;
            }

            randomise = false;
            // Rerolls only on the first call in an hour that is a multiple of WeatherChangePeriod.
            // With period 3 and speed 0.1, hour 3 lasts about ten calls and only the first of them
            // rerolls.
            if((_hour % WeatherChangePeriod) == 0) {                       
                randomise = randomised ? false : true;
                randomised = true;
            }
            else randomised = false;
            UpdateWeatherConditions(_hour, _minutes, randomise);
            
            // speed up time
            _minutes += Timelapse_speed;
            
            // calc hours and minutes from time
            if(_minutes > 1) {
                // The overflow of the hour fraction carries into _hour, which wraps to 0 after 23.
                _minutes--;
                _hour++;
                if(_hour > 23) _hour = 0;
            }
        }
        else {
            // Leaving the timelapse restores the saved weather once and redraws for the current
            // real time.
            if(!actual) {
                Weather = ActualWeather;
                UpdateWeatherConditions();
                actual = true;
            }
        }
    }
    
    public void Process() {
        Timelapse();

        if(CloudsCtr) CloudsCtr.Process();
    }
    public void Release() {
        foreach(var pair in WeatherParticles) {
            pair.Value.gameObject.SetActive(false);
        }
    }
    /// <summary>
    ///   <para>random = true - generate random weather</para>
    /// </summary>
    public WeatherConditions GetWeatherConditions(bool random) {
        if(random)
            Weather = GetRandomWeather();
        return Weather;
    }
    
    Vector2 calcSkyObjPos(float x) {
        // parabolic
        float y = Mathf.Abs(Mathf.Cos(x / screen_half_width * 90 * Mathf.Deg2Rad));
        if(x > screen_half_width) y *= -1;

        return new Vector2(x, y * max_height);
    }
    void SetSkyObjectsPos(float hour, float minutes) {
        Sun.enabled = WeatherData.IsSunVisible();
        Moon.enabled = WeatherData.IsMoonVisible();
        
        float flat_time = hour + minutes;
        // calc position only on visible object
        if(Moon.enabled) {
            // The moon's path spans Night, 21.5 to 4.5, so 7 hours, and times after midnight add
            // 24. Example: 2:00 gives 2 − 21.5 + 24 = 4.5, so x = −half + 4.5 × (2·half / 7).
            flat_time = hour - Night.start + minutes;
            if(hour < Night.end)
                flat_time += 24;
            float intervalTime = (screen_half_width * 2) / (Night.end + 24f - Night.start);

            float new_x = -screen_half_width + flat_time * intervalTime;            
            Moon.position = calcSkyObjPos(new_x);
            Moon_obj.transform.localPosition = Moon.position;
        }

        if(Sun.enabled) {
            // The sun's path spans 5 to 20, so 15 hours; at 12:30 flat_time is 7.5, which puts x
            // at 0 and the sun at max_height. At 21:00, still Twilight, x passes the right edge
            // and the height turns negative.
            flat_time = hour - Morning.start + minutes;
            float intervalTime = (screen_half_width * 2) / (Evening.end - Morning.start);

            float new_x = -screen_half_width + flat_time * intervalTime;            
            Sun.position = calcSkyObjPos(new_x);
            Sun_obj.transform.localPosition = Sun.position;
        }

        Moon_obj.gameObject.SetActive(Moon.enabled);
        Stars_particle.gameObject.SetActive(Moon.enabled);
        if(Moon.enabled) Stars_particle.Play(); else Stars_particle.Stop();
        Sun_obj.gameObject.SetActive(Sun.enabled);
    }
    public TimePeriod GetTimePeriod(float hour, float minutes) {
        // Example: 20:45 arrives as 20 plus 0.75, which is 20.75 and falls in Twilight; 3:00
        // matches no range and returns Night.
        hour += minutes;
        if(hour >= EarlyInTheMorning.start && hour < EarlyInTheMorning.end) {
            return TimePeriod.EarlyInTheMorning;
        }
        else if(hour >= Morning.start && hour < Morning.end) {
            return TimePeriod.Morning;
        }
        else if(hour >= Day.start && hour < Day.end) {
            return TimePeriod.Day;
        }
        else if(hour >= Evening.start && hour < Evening.end) {
            return TimePeriod.Evening;
        }
        else if(hour >= Twilight.start && hour < Twilight.end) {
            return TimePeriod.Twilight;
        }
        else return TimePeriod.Night;
    }
    public void UpdateWeatherConditions(float hour = -1, float minutes = -1, bool random_weather = false) {
        
        // Negative arguments mean the current local clock is used; minutes become a fraction of an
        // hour to match GetTimePeriod.
        if(hour < 0)    hour    = System.DateTime.Now.Hour;
        if(minutes < 0) minutes = System.DateTime.Now.Minute / 60f;
        
        // The period and weather must be set in WeatherData before SetSkyObjectsPos reads sun and
        // moon visibility from it.
        WeatherData.SetTimePeriod(GetTimePeriod(hour, minutes));
        WeatherData.SetWeatherConditions(GetWeatherConditions(random_weather));
        SetSkyObjectsPos(hour, minutes);
        SetWeatherEffects();
    }
    public void UpdateWeather() {
        location_data = LocationManager.Instance.GetLocation();

        // LocationManager sets both fields to null after a failed request, and then a random
        // weather is used in place of a web query.
        if(location_data.lat != null && location_data.lon != null)
            StartCoroutine(ReceiveWeather());
        else {
            Weather = GetRandomWeather();
        }
    }
    WeatherConditions GetRandomWeather() {
        print("weather randomiser");
        // Resulting odds: Thunderstorm 0.24, RainShower 0.096, Rain 0.064, Clouds 0.6 × 2/5 = 0.24
        // (the int range 0–4 passes only 3 and 4), Clear 0.36. Fog and Snow never come from here.
        if(Random.value < bad_weather_chance) {
            if(Random.value < thunder_chance) {
                return WeatherConditions.Thunderstorm;
            }
            else if(Random.value < ligt_rain_chance) {
                return WeatherConditions.Rain;
            }
            else return WeatherConditions.RainShower;
        }
        else if(Random.Range(0, 5) > 2) {
            return WeatherConditions.Clouds;
        }
        return WeatherConditions.Clear;
    }
    IEnumerator ReceiveWeather() {        
        WWW www = new WWW("http://api.openweathermap.org/data/2.5/weather?lat="+location_data.lat+"&lon="+location_data.lon);
        yield return www;
        // Only Weather is set here; the scene changes on the next UpdateWeatherConditions call.
        if(!string.IsNullOrEmpty(www.error)) {
            Weather = GetRandomWeather();
        }
        else {
            Weather = RecoverWeatherID(www.text);
        }
        www.Dispose();
    }
    WeatherConditions RecoverWeatherID(string www) {
        SimpleJSON.JSONNode main = SimpleJSON.JSON.Parse(www);

        string recievedWeatherID = main["weather"][0]["icon"];
        int index;
        
        index = Clouds.IndexOf(recievedWeatherID);
        if (index >= 0) return WeatherConditions.Clouds;

        index = Rain.IndexOf(recievedWeatherID);
        if (index >= 0) {
            // The first two Rain entries map to Rain and any later match maps to RainShower. The
            // first list holding the code wins, and no match gives Clear.
            if(Rain[0].Equals(recievedWeatherID) == true || Rain[1].Equals(recievedWeatherID) == true) return WeatherConditions.Rain;
            else return WeatherConditions.RainShower;
        }

        index = Snow.IndexOf(recievedWeatherID);
        if (index >= 0) return WeatherConditions.Snow;

        index = Thunder.IndexOf(recievedWeatherID);
        if (index >= 0) return WeatherConditions.Thunderstorm;

        index = Fog.IndexOf(recievedWeatherID);
        if (index >= 0) return WeatherConditions.Fog;

        return WeatherConditions.Clear;
    }
}
