/*
 * Keeps one lazily created configuration object that exposes the app version from Unity and stores
 * the SDK version and ad parameter strings.
 */
using UnityEngine;

namespace ElreRel
{
   public   class GameConfig
    {
        static GameConfig _instance;
        /// <summary>
        ///游戏代理对象的引用
        /// </summary>
        public static GameConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameConfig();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Read from Application.version when the single instance is built, so Version returns that
        /// same value afterwards.
        /// </summary>
        string _version = Application.version;
        public string Version {
            get 
            {
                return _version;
            }
        }
        /// <summary>
        /// SDK 版本号
        /// </summary>
        private  string _sdkVersion = "2.1.0";

        //广告参数
        private string _desrgbKey = "";
        private string _desrgbIV = "";


    }
}
