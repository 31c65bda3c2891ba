/*
 * Names the weather states of a level, from sunny to snowing.
 */
namespace com.cyvonex.Shared.Types.Levels {
    public enum WeatherType {
        Sunny,
        Cloudy,
        Raining,
        Snowing
    }
}
