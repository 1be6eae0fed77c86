/*
 * Holds lookup tables of lighting values per time of day and of modifiers per weather type, and
 * combines the selected pair into the values the scene uses. SetTimePeriod and
 * SetWeatherConditions pick entries by enum name. Each getter reads the latest selection and
 * scales or gates the time-of-day value by the weather modifier.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherConditionsData {

    #region Fields
    public Dictionary<string, WeatherParams> LightAndColValues;    
    public Dictionary<string, WeatherModificators> WeatherModificatorValues;
    public struct WeatherParams {
        public float SunIntensity, ForegroundIntensity, TrafficLights;
        public Color SkyColor;        
        public bool Sun;
        public bool Krickets;        
        public bool CloudsShadow;
        public WeatherParams(float S_int, float FgInt, 
        Color sky, float TL = 0f,
        bool sun = false, bool krickets = false, bool clouds_shadow = false) {
            SunIntensity = S_int;
            ForegroundIntensity = FgInt;
            TrafficLights = TL;
            SkyColor = sky;            
            Sun = sun;
            Krickets = krickets;            
            CloudsShadow = clouds_shadow;
        }
    }
    public struct WeatherModificators {
        public float S_int_decrease, SkyColorChangePersent, thunder_chance;
        public bool sky_lights_visible;

        public Vector2 CloudsScale;
        public Color CloudsCol;
        public string WeatherEffect;
        
        public WeatherModificators(
            float S_dec = 1f, float SkyChange = 0, float thunder = 0f, bool lights = false,              
            Vector2 cloudsScale = default(Vector2), Color cloudsCol = default(Color),
            string W_effect = "None") {

            S_int_decrease = S_dec;
            SkyColorChangePersent = SkyChange;
            thunder_chance = thunder;
            sky_lights_visible = lights;
            
            // A zero Vector2 or a transparent black color counts as not given and becomes a unit
            // scale or white, so those exact values can't be stored; the Clear and Fog entries
            // rely on this.
            CloudsScale = cloudsScale == default(Vector2) ? Vector2.one : cloudsScale;
            CloudsCol = cloudsCol == default(Color) ? Color.white : cloudsCol;
            WeatherEffect = W_effect;
        }
    }
    WeatherParams w_params;
    WeatherModificators w_modificators;
    /// <summary>
    /// Caps applied in the getters: sun intensity is multiplied by 0.8 and foreground intensity by
    /// 1.
    /// </summary>
    float SunMaxIntensity = 0.8f, FGMaxIntensity = 1;
    #endregion
    public WeatherConditionsData() {

        // Keys must match the TimePeriod names because SetTimePeriod looks them up by ToString.
        // Only Night has Sun false, and only Morning and Day enable cloud shadow.
        LightAndColValues = new Dictionary<string, WeatherParams>() {
            {"EarlyInTheMorning",
            new WeatherParams( 0.65f, 0.8f, 
            new Color32(255, 205, 200, 255), 0, true, false) },

            {"Morning",
            new WeatherParams( 0.8f, 0.8f, 
            new Color32(255, 215, 215, 255), 0f, true, false, true) },            

            {"Day",
            new WeatherParams( 1, 0.8f, 
            new Color32(255, 255, 255, 255), 0f, true, false, true) },

            {"Evening",
            new WeatherParams( 0.6f, 0.8f, 
            new Color32(245, 165, 180, 255), 0.1f, true, false) },

            {"Twilight",
            new WeatherParams( 0.4f, 0.6f, 
            new Color32(170, 100, 115, 255), 0.47f, true, true) },

            {"Night",
            new WeatherParams( 0.1f, 0.2f, 
            new Color32(  0,  35,  60, 255), 0.66f, false, true) },
        };

        // Keys match the WeatherConditions names. The arguments are the sun factor, the sky
        // darkening fraction, the thunder chance, sky_lights_visible, the cloud scale range, the
        // cloud tint and the effect name.
        WeatherModificatorValues = new Dictionary<string, WeatherModificators>() {
            
            { "Clear",
            new WeatherModificators(1f, 0f, 0f, true) },

            { "Clouds",
            new WeatherModificators(0.9f, 0.05f, 0, true, new Vector2(1.1f, 1.4f) ) },

            { "Rain",
            new WeatherModificators(0.7f, 0.2f, 0.05f, false,
            new Vector2(1.2f, 1.5f), new Color32(90,130,145, 255), "LightRain") },

            { "RainShower",
            new WeatherModificators(0.65f, 0.25f, 0.1f, false,
            new Vector2(1.3f, 1.6f), new Color32(70, 110, 145, 255), "HeavyRain") },

            { "Thunderstorm",
            new WeatherModificators(0.6f, 0.4f, 0.15f, false, 
            new Vector2(1.4f, 1.8f), new Color32(50, 70, 100, 255), "HeavyRain") },

            { "Snow",
            new WeatherModificators(0.8f, 0.1f, 0f, true,
            new Vector2(1.2f, 1.5f), new Color32(240, 240, 240, 255) , "Snow") },

            { "Fog",
            new WeatherModificators(0.8f, 0.1f, 0f, true, default(Vector2), default(Color), "Fog") }
        };
    }

    /// <summary>
    /// Weather gates visibility: when sky_lights_visible is false, as in the rain and thunder
    /// entries, cloud shadow, crickets, sun and moon all report false; for example Day with Rain
    /// gives no cloud shadow.
    /// </summary>
    public bool GetCloudsShadow() { return w_params.CloudsShadow && w_modificators.sky_lights_visible; }
    public bool GetCrickets() { return w_params.Krickets && w_modificators.sky_lights_visible; }
    
    public bool IsSunVisible() { return w_params.Sun && w_modificators.sky_lights_visible; }
    /// <summary>
    /// The moon shows only in a period with Sun false, which here is Night alone, and only while
    /// the weather keeps sky lights visible.
    /// </summary>
    public bool IsMoonVisible() { return !w_params.Sun && w_modificators.sky_lights_visible; }
    
    /// <summary>
    /// Example: Day's white sky under Thunderstorm (0.4) becomes RGB 0.6, 0.6, 0.6.
    /// </summary>
    public Color GetSkyColor() { return ModifyColor(w_modificators.SkyColorChangePersent, w_params.SkyColor); }
    public Color GetCloudsColor() { return w_modificators.CloudsCol; }
    public float GetTrafficLights() { return w_params.TrafficLights; }    
    /// <summary>
    /// Example: Day (1) with Rain (0.7) gives 1 × 0.7 × 0.8 = 0.56.
    /// </summary>
    public float GetSunIntensity() { return w_params.SunIntensity * w_modificators.S_int_decrease * SunMaxIntensity; }
    /// <summary>
    /// Foreground intensity ignores the weather modifier.
    /// </summary>
    public float GetForegroundIntensity() { return w_params.ForegroundIntensity * FGMaxIntensity; }
    public float GetThunderChance() { return w_modificators.thunder_chance; }
    public Vector2 GetCloudsScale() { return w_modificators.CloudsScale; }
    public string GetWeatherEffect() { return w_modificators.WeatherEffect.ToString(); }

    public void SetTimePeriod(WeatherController.TimePeriod period) {        
        // A new TimePeriod value needs a matching key above, or this dictionary lookup throws
        // KeyNotFoundException.
        w_params = LightAndColValues[period.ToString()];
    }
    public void SetWeatherConditions(WeatherController.WeatherConditions conditions) {
        w_modificators = WeatherModificatorValues[conditions.ToString()];        
    }
    /// <summary>
    /// Subtracts the given fraction from each RGB channel and keeps alpha, so 0 leaves the color
    /// unchanged and 1 gives black.
    /// </summary>
    Color ModifyColor(float persent, Color col) {
        Color tmpCol = col;
        tmpCol.r = col.r - col.r * persent;
        tmpCol.g = col.g - col.g * persent;
        tmpCol.b = col.b - col.b * persent;        
        return tmpCol;
    }
}
