using System;
using UnityEngine;
using Network;

using LitJson;

namespace Config {
    /// <summary>
    /// The database that holds the gamelogic configs like flats, dog food, bonuses, achievements etc.
    /// This is globally accessible through WaterConfig.getInstance()
    /// </summary>
    public class WaterConfig {
        private UnityRestClient restClient;

        /// <summary>
        /// Event which can be used to refresh the features when some config changed
        /// </summary>
        public event ConfigChangedEventHandler onConfigChanged;

        /// <summary>
        /// Singular object of the ConfigData
        /// </summary>
        public ConfigData config = new ConfigData();

        /// <summary>
        /// Created when the class is first used, so getInstance never returns null. The fetch only
        /// starts in init.
        /// </summary>
        private static WaterConfig waterConfig = new WaterConfig();

        private WaterConfig() {
        }

        /// <summary>
        /// Returns the singular instance
        /// </summary>
        public static WaterConfig getInstance() {
            return waterConfig;
        }

        /// <summary>
        /// Initiates the UnityRestClient and retrieves the configs
        /// </summary>
        public void init() {
            // Each call makes another client object and another subscription, so init is meant to
            // run once.
            restClient = UnityRestClient.createGameObject();
            restClient.initConfig();
            // Subscribing after initConfig is enough: the coroutine yields on the web request
            // first, so no response can arrive before this line.
            restClient.onRemoteDataChanged += handleRemoteDataChanged;
        }

        private void handleRemoteDataChanged(object sender, EventArgs e) {
            if (onConfigChanged != null) {
                // Listeners get the current config through ConfigChangedEventArgs.configData, not
                // through the sender.
                this.onConfigChanged(this, new ConfigChangedEventArgs(this.config));
            }
        }

        /// <summary>
        /// Delegate which can be used to handle cases when the config is changed
        /// In other words an event which can be listened
        /// </summary>
        /// <param name="sender">The one which invokes the event</param>
        /// <param name="e">ConfigChangedEventArgs, where the config is kept</param>
        public delegate void ConfigChangedEventHandler(object sender, ConfigChangedEventArgs e);

    }

    /// <summary>
    /// Holds the data retrieved from the remote Gamelogic configs
    /// </summary>
    public class ConfigData {
        // 广告请求冷却时间
        public int adCd;
    }

    /// <summary>
    /// EventArg holding the ConfigData
    /// </summary>
    public class ConfigChangedEventArgs : EventArgs {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        public readonly ConfigData configData;

        public ConfigChangedEventArgs() {
        }

        public ConfigChangedEventArgs(ConfigData configData) {
            this.configData = configData;
        }
    }

}
