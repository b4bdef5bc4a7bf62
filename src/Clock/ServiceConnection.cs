/*
 * Fetches time zone data for a clock entry from one configurable HTTP endpoint and wraps every
 * reply in a ServiceResponse envelope. Each request method builds its own HttpClient and asks for
 * JSON. Any non-success status or exception becomes Status "99" instead of being thrown. The raw
 * body is parsed as an ObjServiceResponse whose JSonData is itself a JSON string. GetTime and
 * GetTime_Service parse that inner string into a GoogleAPIResponse only when the envelope status
 * is "100", while GetCities and GetUpdatedCitiesData return the envelope unparsed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Clock
{
    /// <summary>
    /// Request body for GetTime, serialized with Newtonsoft default naming, so ID, TimeStamp,
    /// DeviceID and AppID become the JSON keys.
    /// </summary>
    class ClockInputEntitiy
    {
        public int ID { get; set; }
        public string TimeStamp { get; set; }
        public string DeviceID { get; set; }
        public int AppID { get; set; }

    }
    /// <summary>
    /// Fixed user-facing texts, kept as static readonly strings so every screen that uses them
    /// shows the same wording.
    /// </summary>
    internal static class MessageHelper
    {
        public static readonly string LoginFail = "Invalid Email ID or Password.";
        public static readonly string ServiceError = "Unable to process your request.Please try again or email to developer.";
        public static readonly string LocationAccessDenied = "Please provide permission to accesss your location.";
        public static readonly string Register = "Password sent! Please check inbox/junk folder ";
        public static readonly string ChangePass = "Password Changed.";
        public static readonly string userAlreadyExisit = "User with this Email ID already exist.";
        public static readonly string RideSearchFail = "We are unable to process your request.Please try again";
        public static readonly string OfferRide = "New ride created successfully.";
        public static readonly string OfferRideFail = "Unable to create new ride.Please try again.";
        public static readonly string SessionExpired = "Your Session has expired. Please login again.";
        public static readonly string InValidInputs = "Invalid Inputs! Restart App.";
        public static readonly string InValidToken = "Invalid Token! Restart App.";
    }


    public class ServiceConnection
    {
        /// <summary>
        /// Read once per ServiceConnection instance: the CLOCK_SERVICE_URL environment variable
        /// wins, otherwise the built-in address is used. All four request methods target this same
        /// path and differ only in HTTP method and query string.
        /// </summary>
        string baseURL = Environment.GetEnvironmentVariable("CLOCK_SERVICE_URL") ?? "http://clockservice.example/clock/api/ClockInfo";
        public ServiceConnection()
        {
        }

        /// <summary>
        /// Sends the id and timestamp as a serialized ClockInputEntitiy, with DeviceID and AppID
        /// always empty and zero. On a non-"100" envelope, the returned object carries only status,
        /// for example "Error - 99" after a network failure, and its numeric fields stay 0.
        /// </summary>
        public async Task<GoogleAPIResponse> GetTime(int Id, string timeStamp)
        {
            GoogleAPIResponse svcResponse = new GoogleAPIResponse();
            ClockInputEntitiy objClockInputEntitiy = new ClockInputEntitiy() { DeviceID = "", AppID = 0, ID = Id, TimeStamp = timeStamp };
            string json = JsonConvert.SerializeObject(objClockInputEntitiy);
            var result = await GetTimePost(json);
            if (result.Status == "100")
            {
                // Data holds the payload as a JSON string inside the envelope, so it is
                // deserialized a second time here.
                svcResponse = JsonConvert.DeserializeObject<GoogleAPIResponse>(result.Data);
            }
            else
                svcResponse.status = "Error - " + result.Status;
            return svcResponse;
        }

        /// <summary>
        /// The JSON travels in a "payload" request header after EncryptionHelper.Encrypt, and the
        /// POST itself is sent with no body.
        /// </summary>
        private async Task<ServiceResponse> GetTimePost(string Json)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // A reply larger than this many bytes makes HttpClient throw, and the catch
                    // below turns that into Status "99".
                    client.MaxResponseContentBufferSize = 256000;

                    // Clearing first keeps the Accept header at exactly application/json.
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("payload", EncryptionHelper.Encrypt(Json));
                    var response = await client.PostAsync(baseURL, null); 
                    if (response.IsSuccessStatusCode)
                    {
                        return new ServiceResponse(await response.Content.ReadAsStringAsync());
                    }
                    // A non-success HTTP status produces the same "99" envelope as a thrown
                    // exception, so callers cannot tell the two apart.
                    return new ServiceResponse(true);
                }
            }

            catch (Exception)
            {
                return new ServiceResponse(true);
            }
        }

        /// <summary>
        /// Gives the same result shape as GetTime but sends a GET with query parameters instead of
        /// a header payload.
        /// </summary>
        public async Task<GoogleAPIResponse> GetTime_Service(int Id, string timeStamp)
        {
            GoogleAPIResponse svcResponse = new GoogleAPIResponse();
            // timeStamp must be digits that fit an int. int.Parse throws on anything else before
            // any request is made, and this method does not catch that exception.
            var result = await GetTime_ServiceGet(Id,int.Parse( timeStamp));
            if (result.Status == "100")
            {
                svcResponse = JsonConvert.DeserializeObject<GoogleAPIResponse>(result.Data);
            }
            else
                svcResponse.status = "Error - " + result.Status;
            return svcResponse;
        }

        private async Task<ServiceResponse> GetTime_ServiceGet(int id , int timestamp)
        {
            // Example: id 5 and timestamp 1700 give baseURL?ID=5&TimeStamp=1700, and the numbers
            // need no escaping.
            string getURL = String.Format("{0}?ID={1}&TimeStamp={2}", baseURL, id, timestamp);
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;

                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                   var response = await client.GetAsync(getURL);
                    if (response.IsSuccessStatusCode)
                    {
                        return new ServiceResponse(await response.Content.ReadAsStringAsync());
                    }
                    return new ServiceResponse(true);
                }
            }

            catch (Exception)
            {
                return new ServiceResponse(true);
            }
        }


        public async Task<ServiceResponse> GetCities(string search)
        {
            // search is escaped, so spaces, "&" or "#" in the text reach the service as typed.
            string getURL = String.Format("{0}?search={1}", baseURL, Uri.EscapeDataString(search));
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;

                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.GetAsync(getURL);
                    if (response.IsSuccessStatusCode)
                    {
                        return new ServiceResponse(await response.Content.ReadAsStringAsync());
                    }
                    return new ServiceResponse(true);
                }
            }

            catch (Exception)
            {
                return new ServiceResponse(true);
            }
        }

        /// <summary>
        /// Asks for entries after the given id via LastID. The envelope is returned as is, so Data
        /// stays an unparsed JSON string for the caller.
        /// </summary>
        public async Task<ServiceResponse> GetUpdatedCitiesData(int id)
        {
            string getURL = String.Format("{0}?LastID={1}", baseURL, id);
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;

                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.GetAsync(getURL);
                    if (response.IsSuccessStatusCode)
                    {
                        return new ServiceResponse(await response.Content.ReadAsStringAsync());
                    }
                    return new ServiceResponse(true);
                }
            }

            catch (Exception)
            {
                return new ServiceResponse(true);
            }
        }
    }
    #region ServiceResponse

    /// <summary>
    /// Filled from the envelope's inner JSON on success. On failure, only status is set locally,
    /// with the "Error - " prefix followed by the envelope code.
    /// </summary>
    public class GoogleAPIResponse
    {
        public string status { get; set; }
        public int ID { get; set; }
        public string country_name { get; set; }
        public string city_name { get; set; }
        public int dstOffset { get; set; }
        public int rawOffset { get; set; }
        public string isFixed { get; set; }
        public string timeZoneId { get; set; }
        public string timeZoneName { get; set; }

    }
    /// <summary>
    /// Envelope whose codes are strings: "99" is set locally for every failure, while "100" and any
    /// other code come from the service.
    /// </summary>
    public class ServiceResponse
    {
        public string Status = "";
        public string Message = "";
        public string Data = "";
        public string LocalData = "";

        /// <summary>
        /// Passing false leaves every field empty, so Status matches neither "100" nor "99".
        /// </summary>
        public ServiceResponse(bool isError)
        {
            Status = "";
            Data = "";
            Message = "";
            if (isError) { Status = "99"; }
        }

        public ServiceResponse(bool isError, string error)
        {
            Status = "";
            Data = "";
            Message = error;
            if (isError) { Status = "99"; }
        }

        /// <summary>
        /// Parses the response body into the envelope. Malformed JSON, or a literal null body that
        /// leaves result null, lands in the catch and yields Status "99".
        /// </summary>
        public ServiceResponse(string JsonResult)
        {
            try
            {
                ObjServiceResponse result = JsonConvert.DeserializeObject<ObjServiceResponse>(JsonResult);
                Status = result.ResponseStatus;
                Data = result.JSonData;
                Message = result.ResponseMessage;
            }
            catch (Exception)
            {
                Status = "99";
                Data = "";
                Message = "";
            }
        }
    }
    #endregion

    #region ObjReponse
    /// <summary>
    /// Wire shape of the envelope: these property names are bound by name to the service's JSON
    /// keys when ServiceResponse parses a body.
    /// </summary>
    class ObjServiceResponse
    {
        public string ResponseStatus { get; set; }
        public string JSonData { get; set; }
        public string ResponseMessage { get; set; }


    }
    #endregion



}
