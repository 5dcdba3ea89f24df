// Stand-in for the platform's store of Application.Properties: it keeps them in a JSON file
// between launches. The app keeps only strings there.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Host
{
    public class PropertiesFile : IDeserializer
    {
        readonly string path;

        public PropertiesFile(string path)
        {
            this.path = path;
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(path))
            {
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                    properties[pair.Key] = pair.Value;
            }
            return Task.FromResult(properties);
        }

        // Written before it returns, so the file is complete once SendSleep has run.
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value as string)));
            return Task.CompletedTask;
        }
    }
}
