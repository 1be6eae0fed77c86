/*
 * Checks the weather and time-of-day effects: conditions received from a local HTTP server, the
 * fallback to a random condition, the sun, moon and stars by hour, thunder flashes, drifting
 * clouds, cloud shadows and the timelapse demo. Server launches stubs/weather_server.py with
 * python3 on a free loopback port. Play.Start then points HTTP_PROXY at it, and two frames cover
 * the location request and the weather request. Other tests skip the server: they set
 * WeatherController.Weather directly and call UpdateWeatherConditions with an hour and two more
 * arguments.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class WeatherTests
{
	/// <summary>The stand-in server of stubs/ on a free port, answering from the data given (the shipped file by default).</summary>
	sealed class Server : IDisposable
	{
		readonly Process process;
		public readonly string url;

		/// <summary>
		/// The root is found by walking up from the test binary's folder until a stubs directory
		/// appears. Data given to the constructor goes to a temporary file used in place of the
		/// shipped one.
		/// </summary>
		public Server(string data = null)
		{
			string root = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
			string file = Path.Combine(root, "stubs", "weather_data.json");
			if (data != null) File.WriteAllText(file = Path.GetTempFileName(), data);
			// A listener on port 0 gets a free port from the system and is stopped again so the
			// script can bind that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			// The script gets the port and the data file as its arguments.
			process = Process.Start("python3", new[] { Path.Combine(root, "stubs", "weather_server.py"), port.ToString(), file });
			url = "http://127.0.0.1:" + port;
			// Tries to connect up to 100 times, 50 ms apart (about 5 seconds), and returns as soon
			// as one connection succeeds. If none does, the loop ends without an error.
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Dispose(); return; }
				catch (SocketException) { System.Threading.Thread.Sleep(50); }
			}
		}

		public void Dispose()
		{
			// Waiting for the exit makes sure the process has ended before the next test starts
			// its own server.
			process.Kill();
			process.WaitForExit();
		}
	}

	static WeatherController Weather => WeatherController.Instance;

	/// <summary>A start with the services at the server: the location, then the weather, a frame each.</summary>
	static void Received(Server server)
	{
		// The server's URL is passed as the proxy, so the program's service requests reach it.
		Play.Start(proxy: server.url);
		Play.Run("frames 2");
	}

	[Fact]
	public void LocationAndRainyIconShowRainOnceThePlaygroundStarts()
	{
		// The server is disposed right after the two frames, so the condition must already have
		// been received; the checks below run without it.
		using (Server server = new Server())
		{
			Received(server);
		}
		Assert.Equal(WeatherController.WeatherConditions.Rain, Weather.Weather);
		Play.Run("tap Play", "frames 1");

		// The expected values come from the LightAndColValues entry for the current hour's time
		// period, keyed by the period's name.
		var period = Weather.WeatherData.LightAndColValues[Weather.GetTimePeriod(DateTime.Now.Hour, 0).ToString()];
		Color sky = Play.Get<SpriteRenderer>("Sky").color;
		// With rain, the sky's green is the period's value times 0.8 and the general light is the
		// sun intensity times 0.7 and 0.8. The foreground light keeps its listed value.
		Assert.Equal(period.SkyColor.g * 0.8f, sky.g, 3);
		Assert.Equal(period.SunIntensity * 0.7f * 0.8f, Play.Get<Light>("GeneralLight").intensity, 2);
		Assert.Equal(period.ForegroundIntensity, Play.Get<Light>("ForegroundLight").intensity, 3);
		Assert.True(Play.Get<ParticleSystem>("LightRain").isPlaying);
		Assert.False(Play.Active("HeavyRain") || Play.Active("Snow") || Play.Active("Fog") || Play.Active("Sun"));

		// Leaving for the menu must turn off the light rain.
		Play.Run("tap Pause", "tap Menu");
		Assert.False(Play.Active("LightRain"));
	}

	[Fact]
	public void IconsOfTheListsGiveTheirConditions()
	{
		// Each icon is served for the loopback address's location at (1, 2). The test expects 13n
		// to give snow and 09d to give a rain shower.
		foreach (var (icon, condition) in new[] { ("13n", WeatherController.WeatherConditions.Snow), ("09d", WeatherController.WeatherConditions.RainShower) })
		{
			using (Server server = new Server("{\"locations\": {\"127.0.0.1\": {\"lat\": 1, \"lon\": 2}}, \"weather\": {\"1,2\": \"" + icon + "\"}}"))
			{
				Received(server);
			}
			Assert.Equal(condition, Weather.Weather);
		}
	}

	[Fact]
	public void RefusedOrUnreachableServicesFallBackToARandomCondition()
	{
		// With no server, nothing listens on the default proxy port, so the program must print
		// that it used the weather randomiser.
		Assert.Contains("weather randomiser", Play.Output(() => Play.Start()));
		// An empty locations map, and a location with no weather entry, must both fall back to the
		// randomiser too.
		foreach (string data in new[] {
			"{\"locations\": {}, \"weather\": {}}",
			"{\"locations\": {\"127.0.0.1\": {\"lat\": 1, \"lon\": 2}}, \"weather\": {}}" })
		{
			using (Server server = new Server(data))
			{
				Assert.Contains("weather randomiser", Play.Output(() => Received(server)));
			}
		}
	}

	[Fact]
	public void TimeOfDayPlacesTheSunMoonAndStars()
	{
		Play.Start();
		Weather.Weather = WeatherController.WeatherConditions.Clear;
		// With the second argument at 0, hour 4.5 is early morning, 21 is twilight and 2 is night.
		// At 0.75, hour 4 is already early morning and 21 already night, so that argument shifts
		// the period boundaries.
		Assert.Equal(WeatherController.TimePeriod.EarlyInTheMorning, Weather.GetTimePeriod(4.5f, 0));
		Assert.Equal(WeatherController.TimePeriod.Twilight, Weather.GetTimePeriod(21, 0));
		Assert.Equal(WeatherController.TimePeriod.Night, Weather.GetTimePeriod(2, 0));
		Assert.Equal(WeatherController.TimePeriod.EarlyInTheMorning, Weather.GetTimePeriod(4, 0.75f));
		Assert.Equal(WeatherController.TimePeriod.Night, Weather.GetTimePeriod(21, 0.75f));

		Weather.UpdateWeatherConditions(6, 0, false);
		// The sun must be higher at noon than at 6, and the moon and stars hidden.
		float morning = Weather.Sun_obj.localPosition.y;
		Weather.UpdateWeatherConditions(12, 0, false);
		Assert.True(Weather.Sun_obj.localPosition.y > morning);
		Assert.True(Play.Active("Sun") && !Play.Active("Moon") && !Play.Active("Stars"));

		// At 23 the moon and stars take the sun's place and the general light drops to 0.1 times
		// 0.8.
		Weather.UpdateWeatherConditions(23, 0.5f, false);
		Assert.True(Play.Active("Moon") && Play.Get<ParticleSystem>("Stars").isPlaying && !Play.Active("Sun"));
		Assert.Equal(0.1f * 0.8f, Play.Get<Light>("GeneralLight").intensity, 3);

		// Snow at noon keeps the sun showing alongside the snow particles.
		Weather.Weather = WeatherController.WeatherConditions.Snow;
		Weather.UpdateWeatherConditions(12, 0, false);
		Assert.True(Play.Active("Sun") && Play.Get<ParticleSystem>("Snow").isPlaying);
	}

	[Fact]
	public void ThunderstormFlashesTheLightAndPlaysABolt()
	{
		Play.Start();
		Weather.Weather = WeatherController.WeatherConditions.Thunderstorm;
		Weather.UpdateWeatherConditions(12, 0, false);
		Assert.True(Play.Get<Animator>("Thunder").enabled);
		Assert.True(Play.Get<ParticleSystem>("HeavyRain").isPlaying);
		Light light = Play.Get<Light>("GeneralLight");
		float intensity = light.intensity;

		ParticleSystem[] bolts = { Play.Get<ParticleSystem>("Bolt0"), Play.Get<ParticleSystem>("Bolt1") };
		// SpawnThunder may not fire a bolt on every call, so it is sent up to 500 times until one
		// of the two bolts plays.
		for (int i = 0; i < 500 && !bolts.Any(b => b.isPlaying); i++) Play.Run("send Thunder SpawnThunder");
		Assert.Contains(bolts, b => b.isPlaying);
		// Six frames into the flash the light is near 0.5, and 60 frames later it is back at the
		// intensity read before.
		Play.Run("frames 6");
		Assert.Equal(0.5f, light.intensity, 2);
		Play.Run("frames 60");
		Assert.Equal(intensity, light.intensity, 3);
	}

	[Fact]
	public void CloudsDriftComeBackOnTheRightAndTakeTheWeathersColour()
	{
		Play.Start();
		Play.Run("tap Play", "frames 1");
		Transform clouds = Play.Get<Transform>("Clouds");
		// The clouds are found as the direct children of the Clouds object, and five are expected.
		GameObject[] all = Engine.objects.Where(o => o.transform.parent == clouds).ToArray();
		Assert.Equal(5, all.Length);
		Transform cloud = all[0].transform;
		Assert.True(cloud.GetComponent<Rigidbody2D>().velocity.x < 0);
		float x = cloud.position.x;
		Play.Run("frames 10");
		Assert.True(cloud.position.x < x);

		// A cloud moved to x = -100 must be placed back beyond half the screen width plus 5 within
		// one frame.
		cloud.position = new Vector3(-100, 3);
		Play.Run("frames 1");
		Assert.True(cloud.position.x > GetScreen.width / 2f + 5);

		Weather.Weather = WeatherController.WeatherConditions.Rain;
		Weather.UpdateWeatherConditions(12, 0, false);
		Play.Run("frames 60");
		// After 60 frames every cloud's blue must match the rain colour's 145 of 255, about 0.569,
		// and each cloud must be scaled between 1.2 and 1.5.
		Color rain = new Color32(90, 130, 145, 255);
		Assert.All(all, o => Assert.Equal(rain.b, o.GetComponent<SpriteRenderer>().color.b, 3));
		Assert.All(all, o => Assert.InRange(o.transform.localScale.x, 1.2f, 1.5f));
	}

	[Fact]
	public void CloudShadowsGiveTheSunBackUntilTheEveningTurnsThemOff()
	{
		Play.Start();
		Weather.Weather = WeatherController.WeatherConditions.Clear;
		Play.Run("tap Play");
		Weather.UpdateWeatherConditions(18.5f, 0, false);
		Weather.UpdateWeatherConditions(12, 0, false);
		Light light = Play.Get<Light>("GeneralLight");
		// Cloud shadows must dim the light below 0.79 and then give back the full 0.8, twice over,
		// so the effect repeats.
		for (int cycle = 0; cycle < 2; cycle++)
		{
			Play.Until(() => light.intensity < 0.79f);
			Play.Until(() => Math.Abs(light.intensity - 0.8f) < 1e-4f);
		}

		Play.Until(() => light.intensity < 0.79f);
		// Switching to hour 18.5 while a shadow is over the sun must hold the light at 0.6 times
		// 0.8 on each of the next 1800 frames, so no later shadow lowers it.
		Weather.UpdateWeatherConditions(18.5f, 0, false);
		for (int i = 0; i < 1800; i++)
		{
			Play.Run("frames 1");
			Assert.Equal(0.6f * 0.8f, light.intensity, 4);
		}
	}

	[Fact]
	public void DemoTimelapseRunsTheDayAndKeepsTheReceivedWeather()
	{
		using (Server server = new Server())
		{
			Received(server);
		}
		// The set command turns on DemoTimelapse through the host. The sky's red starts at 0 and
		// must pass 0.5 within 120 frames as the demo runs the day forward.
		Play.Run("tap Play", "set Weather WeatherController.DemoTimelapse true", "frames 1");
		SpriteRenderer sky = Play.Get<SpriteRenderer>("Sky");
		Assert.Equal(0, sky.color.r);
		Play.Run("frames 120");
		Assert.True(sky.color.r > 0.5f);

		// Turning the demo off must bring back the condition received before it, rain, together
		// with its rain particles.
		Play.Run("set Weather WeatherController.DemoTimelapse false", "frames 1");
		Assert.Equal(WeatherController.WeatherConditions.Rain, Weather.Weather);
		Assert.True(Play.Get<ParticleSystem>("LightRain").isPlaying);
	}
}
