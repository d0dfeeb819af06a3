// Stand-in for the maker's framework: reads a configuration section as a settings object.
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.Configuration
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// The section named key bound to T, or null when there is no such section.
        /// </summary>
        public static T GetSetting<T>(this IConfiguration configuration, string key) where T : class
        {
            var section = configuration.GetSection(key);
            return section.Exists() ? section.Get<T>() : null;
        }
    }
}
