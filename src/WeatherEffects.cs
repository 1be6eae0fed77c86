using UnityEngine;

public partial class WeatherController
{
    /// <summary>
    /// Applies what WeatherData holds for the current time period and condition: sky, lights,
    /// clouds, the one particle effect it names and the thunder.
    /// </summary>
    void SetWeatherEffects() {
        Sky.color = WeatherData.GetSkyColor();
        GeneralLight.intensity = WeatherData.GetSunIntensity();
        ForegroundLight.intensity = WeatherData.GetForegroundIntensity();

        if(CloudsCtr) CloudsCtr.SetCloudsParams(WeatherData.GetCloudsColor(), WeatherData.GetCloudsScale(), WeatherData.GetCloudsShadow(), Transition_time);

        foreach(var pair in WeatherParticles) {
            bool active = pair.Key.Equals(WeatherData.GetWeatherEffect());
            pair.Value.gameObject.SetActive(active);
            if(active) pair.Value.Play(); else pair.Value.Stop();
        }

        float chance = WeatherData.GetThunderChance();
        ThunderCtr.ActivateThunder(chance > 0, chance);
    }
}
