using BelmeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa {
	[AllalorManager]
	public class GoogleAnalytics : MonoSingleton<GoogleAnalytics> {

		//--- Const values --------------
		private const string PROTOCOL_VERSION = "1";

		/// <summary>
		/// The prefix is chosen by m_UseSSL in SendRequest and joined to GOOGLE_ANALYTICS_URL.
		/// </summary>
		private const string HTTP_PREFIX = "http://www.";
		private const string SSL_PREFIX = "https://ssl.";
		private const string GOOGLE_ANALYTICS_URL = "google-analytics.com/collect";

		//--- Type values --------------
		private const string TYPE_EVENT = "event";

		//--- Sent params --------------
		private const string PARAM_PROTOCOL_VERSION = "v";
		private const string PARAM_TRACKING_ID = "tid";
		private const string PARAM_CLIENT_ID = "cid";
		private const string PARAM_HIT_TYPE = "t";

		private const string PARAM_SYSTEM_RESOLUTION = "sr";
		private const string PARAM_SYSTEM_VIEWPORT = "vp";
		private const string PARAM_SYSTEM_LANGUAGE = "ul";
		private const string PARAM_SYSTEM_APP_NAME = "an";
		private const string PARAM_SYSTEM_APP_VERSION = "av";

		private const string PARAM_EVENT_CATEGORY = "ec";
		private const string PARAM_EVENT_ACTION = "ea";
		private const string PARAM_EVENT_LABEL = "el";
		private const string PARAM_EVENT_VALUE = "ev";

		bool m_IsInit = false;

		string m_TrackingId;
		string m_ClientId;

		Dictionary<string, string> m_AdditionalParam;

		bool m_UseSSL = true;

		//--- Monosingleton --------------
		protected override void Init() {
		}
		/// <summary>
		/// Clean data
		/// </summary>
		protected override void OnDestroy()
		{
			m_IsInit = false;
			if(m_AdditionalParam != null)
			{
				m_AdditionalParam.Clear();
				m_AdditionalParam = null;
			}
			base.OnDestroy();
		}
		/// <summary>
		/// Init with info
		/// </summary>
		/// <param name="trackingId">Tracking identifier.</param>
		/// <param name="clientId">Client identifier.</param>
		/// <param name="language">Language.</param>
		/// <param name="useSSL">If set to <c>true</c> use SS.</param>
		public void Init(string trackingId, string clientId, string language, bool useSSL){
			m_TrackingId = trackingId;
			m_ClientId = clientId;
			// A new Init throws away any custom parameters that were still pending.
			m_AdditionalParam = new Dictionary<string, string>();
			AddAdditionalSystemParam(language);
			m_UseSSL = useSSL;
			m_IsInit = true;
		}

		/// <summary>
		/// Gets or sets the client identifier.
		/// </summary>
		/// <value>The client identifier.</value>
		public string ClientId{
			get
			{
				return m_ClientId;
			}
			set
			{
				m_ClientId = value;
			}
		}

		/// <summary>
		/// Adds the additional system parameters like resolution, system language, app name and version.
		/// </summary>
		/// <param name="language">Language.</param>
		private void AddAdditionalSystemParam(string language){
			Resolution res = Screen.currentResolution;

			string appName = NativeFunctions.GetApplicationName();
			string appVersion = NativeFunctions.GetBundleVersion();

			// The screen size is sent in the form "1920x1080", built from the current resolution.
			m_AdditionalParam[PARAM_SYSTEM_RESOLUTION] = res.width.ToString() + "x" + res.height.ToString();
			m_AdditionalParam[PARAM_SYSTEM_LANGUAGE] = language;
			if(!string.IsNullOrEmpty(appName))
				m_AdditionalParam[PARAM_SYSTEM_APP_NAME] = appName;
			if(!string.IsNullOrEmpty(appVersion))
				m_AdditionalParam[PARAM_SYSTEM_APP_VERSION] = NativeFunctions.GetBundleVersion();
		}

		/// <summary>
		/// Creates the payload also adds additional parameters.
		/// </summary>
		/// <returns>The payload.</returns>
		private Dictionary<string, string> CreatePayload(){
			Dictionary<string,string> payload = new Dictionary<string, string>();

			payload[PARAM_PROTOCOL_VERSION] = PROTOCOL_VERSION;
			payload[PARAM_TRACKING_ID] = m_TrackingId;
			payload[PARAM_CLIENT_ID] = m_ClientId;

			// Extra parameters go out only with the next hit and are then cleared, so later hits
			// do not repeat them.
			if(m_AdditionalParam != null && m_AdditionalParam.Count > 0)
			{
				foreach( var pair in m_AdditionalParam)
				{
					// Extra parameters are written after the fixed ones, so an extra with the key
					// "v", "tid" or "cid" overwrites it.
					payload[pair.Key] = pair.Value;
				}
				m_AdditionalParam.Clear();
			}

			return payload;
		}

		/// <summary>
		/// Tries the send hit task.
		/// </summary>
		/// <param name="payload">Payload.</param>
		private void SendRequest(Dictionary<string,string> payload) {
			string url = GOOGLE_ANALYTICS_URL;
			if(m_UseSSL) {
				url = SSL_PREFIX + url;
			} else {
				url = HTTP_PREFIX + url;
			}

			WWWForm form = BuildPostForm(payload);
			// The request runs as a coroutine on this object and stops if the object is destroyed.
			StartCoroutine(DoRequest(url, form));
		}

		/// <summary>
		/// Builds the HTTP Post form with all parameters.
		/// </summary>
		/// <returns>The post form.</returns>
		/// <param name="requestParams">Request parameters.</param>
		private WWWForm BuildPostForm(Dictionary<string, string> requestParams) {
			WWWForm form = new WWWForm();
			foreach(var pair in requestParams) {
				form.AddField(pair.Key, pair.Value);
			}

			return form;
		}

		/// <summary>
		/// Builds the get request.
		/// The method is not used anymore since the new Analytic Collection version is using POST requests.
		/// </summary>
		/// <returns>The get request.</returns>
		/// <param name="requestParams">Request parameters.</param>
		private string BuildGetRequest(Dictionary<string, string> requestParams) {
			int i = 0;
			string[] arrParms = new string[requestParams.Count];
			foreach(var pair in requestParams) {
				arrParms[i++] = pair.Key + "=" + WWW.EscapeURL(pair.Value);
			}

			return string.Join("&", arrParms);
		}

		/// <summary>
		/// Do the request with UnityEngine.WWW
		/// </summary>
		/// <returns>The request.</returns>
		/// <param name="url">URL for Request.</param>
		private IEnumerator DoRequest(string url) {
			Debug.Log("Do Request: " + url);
			WWW request = new WWW(url);
			yield return request;
			if(request.error == null) {
				Debug.Log ("GoogleAnalytics: Request sent successfully.");
			} else {
				Debug.LogWarning("GoogleAnalytics: WWW error: " + request.error);
			}
		}

		/// <summary>
		/// Do the request with UnityEngine.WWW.
		/// Use a WWWForm with all Post parameters for the request.
		/// </summary>
		/// <returns>The request.</returns>
		/// <param name="url">URL.</param>
		/// <param name="form">WWWForm.</param>
		private IEnumerator DoRequest(string url, WWWForm form) {
			// A form is given, so WWW sends a POST.
			WWW request = new WWW(url, form);
			yield return request;
			if(request.error == null) {
				Debug.Log ("GoogleAnalytics: Request sent successfully.");
			} else {
				Debug.LogWarning("GoogleAnalytics: WWW error: " + request.error);
			}
		}

		//--- Public interface --------------

		/// <summary>
		/// Adds the additional parameter. Example for custom dimensions, etc...
		/// </summary>
		/// <param name="paramName">The custom parameter name</param>
		/// <param name="paramValue">The custom parameter value</param>
		public void AddAdditionalParam(string paramName, string paramValue){
			// m_AdditionalParam only exists after Init.
			if(!m_IsInit)
				throw new System.InvalidOperationException("GoogleAnalytics is not initialized. You need to call Init before adding new parameters." );
			m_AdditionalParam[paramName] = paramValue;
		}

		/// <summary>
		/// Reports the event.
		/// </summary>
		/// <param name="eventCategory">Event category.</param>
		/// <param name="eventAction">Event action.</param>
		/// <param name="eventLabel">Event label.</param>
		/// <param name="eventValue">Event value.</param>
		public void ReportEvent(string eventCategory, string eventAction, string eventLabel, int eventValue) {
			if(!m_IsInit)
				throw new System.InvalidOperationException("GoogleAnalytics is not initialized. You need to call Init to set the tracking and client id.");

			Dictionary<string,string> payload = CreatePayload();
			payload[PARAM_HIT_TYPE] = TYPE_EVENT;
			payload[PARAM_EVENT_CATEGORY] = eventCategory;
			payload[PARAM_EVENT_ACTION] = eventAction;

			if(!string.IsNullOrEmpty(eventLabel))
				payload[PARAM_EVENT_LABEL] = eventLabel;
			// A negative value leaves out the event value parameter.
			if(eventValue>=0)
				payload[PARAM_EVENT_VALUE] = System.Convert.ToString(eventValue);

			SendRequest(payload);
		}
	}
}
