/*
 * Request whose only parameter is platform, filled from SystemInfoUtility.DeviceType when the
 * object is constructed.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class OfficialResourceDirRequestModel : RequestModel {
		public string	platform	;

        public OfficialResourceDirRequestModel()
        {
            platform = SystemInfoUtility.DeviceType;
        }

        /// <summary>
        /// Builds a new list on each call that holds just the platform pair.
        /// </summary>
        public override List<KeyValuePair<string, string>> GetParams() {
			return new List<KeyValuePair<string, string>> {
				new KeyValuePair<string, string>("platform", platform)
			};
		}
	}
}
