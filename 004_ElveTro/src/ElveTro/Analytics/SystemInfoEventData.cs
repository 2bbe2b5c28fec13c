/*
 * Hardware snapshot sent once at startup by AnalyticsManager. Memory sizes arrive already bucketed
 * into gigabyte tiers, processor frequency into half-GHz steps and resolution into a label chosen
 * from screen width; the other fields are raw SystemInfo readings.
 */
using System.Collections.Generic;
namespace ElveTro.Analytics {
	public class SystemInfoEventData : BaseEventData {
		public string resolution;
		public int shaderLevel;
		public int memorySize;
		public string graphicsDeviceName;
		public int graphicsMemorySize;
		public string operatingSystem;
		public float processorFrequency;
		public int processorCount;
		public string processorType;
		public override IDictionary<string, object> GetParameters() {
			return new Dictionary<string, object> {
				{"operating_system", operatingSystem},

				{"memory_size", memorySize},

				{"processor_type", processorType},
				{"processor_frequency", processorFrequency},
				{"processor_count", processorCount},

				{"graphics_device_name", graphicsDeviceName},
				{"graphics_memory_size", graphicsMemorySize},
				{"shader_level", shaderLevel},

				{"resolution", resolution}
			};
		}
	}
}
