/*
 * Performs the two HTTP POSTs of the direct API, each blocking on the async call's Result.
 * GetToken posts entropy, serial number and geo id to a fixed token path and parses the reply into
 * a string dictionary. SendMessage posts the caller's fields plus fresh entropy and the serial
 * number to a given action and returns the raw body. Both sign only the entropy and serial number
 * through HmacGenerator, put the signature and an optional correlation id in request headers, and
 * throw WebException on a non-success status. _PlatinumCommInfo must hold the secret-key and
 * correlation-header entries, or its indexer throws KeyNotFoundException.
 */
using Newtonsoft.Json;
using Platinum_DirectApi_Sample;
using Platinum_DirectApi_Sample.Properties;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace Platinum_DirectApi_Sample.Helper
{
    public class RequestHelper
    {
        private const string WebSvcPath = "api/v2/direct/GetToken";

        /// <summary>
        /// Call dirctapi token api to get access token
        /// </summary>
        /// <param name="entropy">randomly generated string</param>
        /// <param name="serialNumber">system serial number</param>
        /// <param name="geoId">system geo location</param>
        /// <param name="_PlatinumCommInfo">direct api inputs</param>
        /// <returns>returns dictionary of tokenized information</returns>
        public static Dictionary<string, string> GetToken(string entropy, string serialNumber, string geoId, Dictionary<string, string> _PlatinumCommInfo)
        {
            string returnValue = string.Empty;
            string DirectSecretKey = _PlatinumCommInfo[Resources.DirectApiSecretkey];
            Dictionary<string, string> hashRequest = new Dictionary<string, string>();
            hashRequest.Add(Resources.RequestEntropy, entropy);
            hashRequest.Add(Resources.RequestSerialNumber, serialNumber);
            // Only entropy and serial number are signed; the geo id added below is sent but not
            // covered by the signature.
            string hash = HmacGenerator.GenerateHmac(DirectSecretKey, hashRequest);

            Dictionary<string, string> Requests = new Dictionary<string, string>();
            Requests.Add(Resources.RequestEntropy, entropy);
            Requests.Add(Resources.RequestSerialNumber, serialNumber);
            Requests.Add(Resources.RequestGeoId, geoId);

            HttpClientHandler handler = new HttpClientHandler();

            // Uses the system proxy with the current user's default credentials for the token
            // call.
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = CredentialCache.DefaultCredentials;
            handler.Proxy = proxy;

            using (HttpClient httpClient = new HttpClient(handler))
            {
                // An empty correlation entry simply omits the header, but the entry itself must
                // exist.
                if (!string.IsNullOrEmpty(_PlatinumCommInfo[Resources.DirectApiCorrelationHeader]))
                {
                    httpClient.DefaultRequestHeaders.Add(Resources.CorrelationResponse, _PlatinumCommInfo[Resources.DirectApiCorrelationHeader]);
                }
                if (!string.IsNullOrEmpty(hash))
                {
                    httpClient.DefaultRequestHeaders.Add(Resources.DirectApiRequestSignature, hash);
                }
                httpClient.BaseAddress = new Uri(_PlatinumCommInfo[Resources.DirectApiHostUrl]);
                // 1000 seconds, that is 16 minutes 40 seconds, before the request is abandoned.
                TimeSpan timeout = new TimeSpan(0, 0, 1000);
                httpClient.Timeout = timeout;
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(Resources.DirectApiMediaTypeHeader));
                // Blocks on Result, so a transport failure surfaces as an AggregateException
                // rather than the WebException thrown for an error status.
                HttpResponseMessage response = httpClient.PostAsJsonAsync(WebSvcPath, Requests).Result;
                if (response.IsSuccessStatusCode)
                {
                    returnValue = response.Content.ReadAsStringAsync().Result;
                }
                else
                {
                    throw new WebException(response.ReasonPhrase, WebExceptionStatus.ReceiveFailure);
                }
            }
            // The body must be a flat JSON object with string values; an empty body yields null.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(returnValue);
        }

        /// <summary>
        ///To send out direct api response
        /// </summary>
        /// <param name="serialNumber">System serial number</param>
        /// <param name="DirectApiUrl">Direct api endpoint url</param>
        /// <param name="requestDetails">Request parameters</param>
        /// <param name="requestAction">Direct api action</param>
        /// <param name="_PlatinumCommInfo">Direct API inputs</param>
        /// <returns>returns json string</returns>
        public static string SendMessage(string serialNumber, string DirectApiUrl, Dictionary<string, string> requestDetails, string requestAction, Dictionary<string, string> _PlatinumCommInfo)
        {
            HttpResponseMessage response;
            string returnResult = string.Empty;
            using (HttpClient httpClient = new HttpClient())
            {
                string correlationHeader = _PlatinumCommInfo[Resources.DirectApiCorrelationHeader];
                if (!string.IsNullOrEmpty(correlationHeader))
                {
                    httpClient.DefaultRequestHeaders.Add(Resources.CorrelationResponse, correlationHeader);
                }

                // Each call draws new entropy, so every message carries a different signature,
                // even for the same serial number.
                string entropy = HmacGenerator.MakeRandomString();
                string DirectSecretKey = _PlatinumCommInfo[Resources.DirectApiSecretkey];
                Dictionary<string, string> hashRequest = new Dictionary<string, string>();
                hashRequest.Add(Resources.RequestEntropy, entropy);
                hashRequest.Add(Resources.RequestSerialNumber, serialNumber);
                string hash = HmacGenerator.GenerateHmac(DirectSecretKey, hashRequest);

                if (!string.IsNullOrEmpty(hash))
                {
                    httpClient.DefaultRequestHeaders.Add(Resources.DirectApiRequestSignature, hash);
                }

                // These keys are added to the caller's dictionary, so passing one that already has
                // them, such as a dictionary reused from an earlier call, throws
                // ArgumentException.
                requestDetails.Add(Resources.RequestEntropy, entropy);
                requestDetails.Add(Resources.RequestSerialNumber, serialNumber);

                httpClient.BaseAddress = new Uri(DirectApiUrl);
                // 100 seconds, a tenth of the token call's timeout.
                TimeSpan timeout = new TimeSpan(0, 0, 100);
                httpClient.Timeout = timeout;
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(Resources.DirectApiMediaTypeHeader));
                // requestAction is resolved relative to DirectApiUrl, for example the EventAction
                // or ProfileAction path; unlike GetToken, no proxy handler is configured here.
                response = httpClient.PostAsJsonAsync<Dictionary<string, string>>(requestAction, requestDetails).Result;
                if (response.IsSuccessStatusCode)
                {
                    returnResult = response.Content.ReadAsStringAsync().Result;
                }
                else
                {
                    throw new WebException(response.ReasonPhrase, WebExceptionStatus.ReceiveFailure);
                }
                return returnResult;
            }
        }
    }
}
