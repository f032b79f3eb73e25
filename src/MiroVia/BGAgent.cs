namespace MiroVia
{
	public class BGAgent
	{
        /// <summary>
        /// No member shown writes any of these three flags, so they keep these initial values.
        /// </summary>
        private static bool agentsAreEnabled = true;
        private static bool periodicEnabled = false;
        private static bool resourceIntensiveEnabled = false;

        /// <summary>
        /// Gets whether or not the background agents are enabled for this application
        /// </summary>
        public static bool AgentsAreEnabled
        {
            get { return agentsAreEnabled; }
        }

        /// <summary>
        /// Gets if the periodic agents are enabled.
        /// </summary>
        public static bool PeriodicEnabled
        {
            get { return periodicEnabled; }
        }

        /// <summary>
        /// Gets if the resource intensive agents are enabled.
        /// </summary>
        public static bool ResourceIntensiveEnabled
        {
            get { return resourceIntensiveEnabled; }
        }

        /// <summary>
        /// Does nothing: its arguments are ignored and none of the static flags change, so
        /// AgentsAreEnabled stays true and the other two stay false.
        /// </summary>
        public static void Initialize(bool isDebugMode, string periodicName, string resourceIntensiveName)
        {
        }

        public static string StartPeriodicAgent(string taskName, string description)
        {
            // Always returns an empty string, whatever the task name or description.
            return string.Empty;
        }

        public static string StartResourceIntensiveAgent(string taskName, string description)
        {
            // Always returns an empty string, whatever the task name or description.
            return string.Empty;
        }

        public static void RemoveAgent(string name)
        {
        }
	}
}
