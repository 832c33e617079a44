using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xamarin.Forms;
using Plugin.Connectivity;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using PanCardView;
using Plugin.Connectivity.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using XLabs.Forms.Mvvm;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static BraroFen.HelperClasses;
using System.Globalization;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Maps;
using System.Diagnostics.CodeAnalysis;

namespace BraroFen
{
    partial class HelperClasses
    {
        static public string host = "https://mobileconnect.example:19008/";

        public static string company = "solredex";

        public static string api_key = "<API_KEY>";

        public static string serialNo = "035-501-ucp";
        public static string Manufacturer = "";
        public static string Model = ""; 
        public static string Phone_Id { get; set; }
        public static string Phone_Manufacturer { get; set; }
        public static string Phone_Model{ get; set; }
        public static string Phone_Release{ get; set; }

        public static LocationResults AllLocations { get; set; }

        public static LoginResults loginResults { get; set; }

        public static MConnectHeaderInfo LoginHeader { get; set; }

        public static BranchLocation locationItem { get; set; }

        public static Balances allBalances { get; set; }

        public static GIARegistration giaRegDet { get; set; }

        public static List<Transaction> transactionList { get; set; }

        public static SavingsBalance savingsBalanceItem { get; set; }

        public static LoanBalance loansBalanceItem { get; set; }

        public static LoanBalance currentDisplayedLoan { get; set; }

        public static RegistrationDet loggedInUserDetails { get; set; }

        public static BillPayees billPayeesItem { get; set; }

        public static Contact phoneContactItem { get; set; }

        public static string contactPhoneNoSelected { get; set; }

        public static TransferInfo TransferItem { get; set; }

        public static RegistrationDet RegItem{ get; set; }

        public static LoanRequestSubmission loanRequestSubItem { get; set; }

        public static string details_period { get; set; }

        public static TopUp TopUpItem { get; set; }

        public static FormattedFundsTrans formattedFundsTrans{ get; set; }

        public static FormattedMobileTopUpInfo formattedMobileTopUpInfo { get; set; }

        public static int phoneBookReqLoc { get; set; } //0  - from issue chq upon drop down selection, 1 from issue chq when btn clicked, 2 - from loan details to repay

        public static LetterSubmission letterItem{ get; set; }

        public static ChequeSubmission chequeItem { get; set; }

        public static MobileTopUpPhone mobileTopUp{ get; set; }

        public static LoanBalance quickCashCurrLoanBal{ get; set; }

        public static List<MainNavPageMenuItem> AllMenuItems { get; set; }

        public static List<BillPayees> companyListSorted { get; set; }

        public static List<MyBillPayees> userBillPayeeList { get; set; }

        public static MyBillPayees selectedBillPayee { get; set; }

        public static List<BillPayees> billsPayeeList { get; set; }

        public static List<string> securityQuestions { get; set; }

        public static string DefaultResponseMessage { get; set; }

        public static bool google_test { get; set; }

        public static int termsAndConditionsPg { get; set; } //0 normal reg, 1 rereg esign

        public static bool reregForTermsAndCond { get; set; } //true==read, false = not read

        public static Project companyDetails = null;
        public static HttpClient client = null;

        public static TimeSpan sessionTimeOut = TimeSpan.FromMinutes(5);

        public static List<SavingsBalance> allDepositBal = new List<SavingsBalance>();
        public static List<SavingsBalance> allShareBal = new List<SavingsBalance>();
        public static List<LoanBalance> allLoanBal = new List<LoanBalance>();
        public static List<SavingsBalance> filteredDepositBal = new List<SavingsBalance>();
        public static List<SavingsBalance> filteredShareBal = new List<SavingsBalance>();
        public static List<LoanBalance> filteredLoanBal = new List<LoanBalance>();

        public static string phoneNumStr { get; set; }
        public static string usernameStr { get; set; }

        public static bool giaCheckBox { get; set; }

        public static RegistrationDet regDetailsSec{ get; set; }
        public static FormattedErrMsg formattedErrMsg { get; set; }

        public static async Task<bool> SetCurrentPage(ContentPage page, bool animation = false)
        {
            if (page == null)
            {
                return true;
            }
            App thisapp = (App)App.Current;
            MainNavPage masterDetail = thisapp.AppNavigation;

            if (masterDetail == null || masterDetail.Detail == null)
                return true;

            var navigationPage = masterDetail.Detail as NavigationPage;

            if (navigationPage == null)
            {
                masterDetail.Detail = new NavigationPage(page);
                masterDetail.IsPresented = false;

                return true;
            }

            await navigationPage.Navigation.PushAsync(page);

            masterDetail.IsPresented = false;

            return true;
        }

        public static async Task<bool> SetCurrentPageMain(Page page, bool animation = false)
        {
            if (page == null)
            {
                return true;
            }

            App thisapp = (App)App.Current;

            NavigationPage masterDetail = thisapp.MainPage as NavigationPage;


            masterDetail.BarBackgroundColor = Color.FromHex(companyDetails.BarBackgroundColor);
            masterDetail.BarTextColor = Color.FromHex(companyDetails.BarBackgroundTxtColor);

            if (masterDetail == null)
            {
                masterDetail = new NavigationPage(page);
                return true;
            }

            await masterDetail.Navigation.PushModalAsync(page);

            return true;
        }

        public static async Task<bool> BillPaymentPgUpdate(ContentPage page, int count = 1)
        {


            App thisapp = (App)App.Current;
            MainNavPage masterDetail = thisapp.AppNavigation;

            if (masterDetail == null || masterDetail.Detail == null)
            {
                return false;
            }

            masterDetail.IsPresented = false;

            var navigationPage = masterDetail.Detail as NavigationPage;

            if (navigationPage == null)
            {
                return false;
            }

            await navigationPage.Navigation.PushAsync(page);


           for (var i = 0; i < count; i++)
            {
               int toal_pages = navigationPage.Navigation.NavigationStack.Count;

                navigationPage.Navigation.RemovePage(navigationPage.Navigation.NavigationStack[toal_pages-2]);
            }

            return true;
        }

        public static async Task<bool> GoToHome(ContentPage page)
        {
            App thisapp = (App)App.Current;
            MainNavPage masterDetail = thisapp.AppNavigation;

            if (masterDetail == null || masterDetail.Detail == null)
            {
                return false;
            }

            masterDetail.IsPresented = false;

            var navigationPage = masterDetail.Detail as NavigationPage;

           

            if (navigationPage == null)
            {
                return false;
            }

            NavigationPage navigationRoot = new NavigationPage(navigationPage.RootPage);

            await navigationPage.Navigation.PopToRootAsync();

            int total_pages = navigationPage.Navigation.NavigationStack.Count;

            for (int i = 0; i <= total_pages - 2;i++)
            {
                navigationPage.Navigation.RemovePage(navigationPage.Navigation.NavigationStack[0]);
            }

            return true;
        }

        public static async Task<bool> OnUnloadPage(int count = 1)
        {
            App thisapp = (App)App.Current;
            MainNavPage masterDetail = thisapp.AppNavigation;

            if (masterDetail == null || masterDetail.Detail == null)
            {
                return false;
            }

            masterDetail.IsPresented = false;

            var navigationPage = masterDetail.Detail as NavigationPage;

            if (navigationPage == null)
            {
                return false;
            }

            for (var i = 0; i < count; i++)
                await navigationPage.Navigation.PopAsync();

            
            return true;
        }



        public static LocationResults GetAllLocationsResults()
        {
            if (AllLocations == null || (AllLocations.ATMLocations.Count == 0 && AllLocations.BranchLocations.Count == 0))
            {
                for (int i = 0; i < 3; i++)
                {

                    AllLocations = GetLocationDetails();
                    if (AllLocations != null) // means it gives data
                    {
                        break;
                    }
                }
            }

           return AllLocations;
        }

        public static bool CheckConnectivity(ContentPage contentPage)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                App thisapp = (App)App.Current;
                MainNavPage masterDetail = thisapp.AppNavigation;

                if (masterDetail!=null)
                {
                    var navigationPage = masterDetail.Detail as NavigationPage;
                    if (navigationPage!=null)
                    {
                        navigationPage.Navigation.PopAsync(false);
                    }

                    List<Page> pages = ((NavigableElement)((App)App.Current).AppNavigation.Master).Navigation.NavigationStack.ToList();
                    foreach (Page page in pages) { ((NavigableElement)((App)App.Current).AppNavigation.Master).Navigation.RemovePage(page); }
                    ((NavigableElement)((App)App.Current).AppNavigation.Master).Navigation.PushModalAsync(new MainPage(), false);

                    thisapp.AppNavigation = null;

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        navigationPage.Navigation.PopAllPopupAsync(true);
                    }

                    DependencyService.Get<IToast>().Show("No Internet Connection. Please turn on your WiFi.");

                    DependencyService.Get<IToast>().Show("You have successfully logged out");
                }
                else
                {
                    List<Page> pages = ((NavigableElement)Application.Current.MainPage).Navigation.ModalStack.ToList();
                    foreach (Page page in pages) { ((NavigableElement)Application.Current.MainPage).Navigation.PopModalAsync(false); }

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        ((NavigableElement)Application.Current.MainPage).Navigation.PopAllPopupAsync(true);
                    }

                    ((NavigableElement)Application.Current.MainPage).Navigation.PushModalAsync(new MainPage(), false);

                    DependencyService.Get<IToast>().Show("No Internet Connection. Please turn on your WiFi.");

                }

                return false;
            }
            else
                return true;
        }

        public static LocationResults GetLocationDetails()
        {
            string url = host + "MobileConnect/v1/Locations/" + company + "?t=1";


            try
            {

                return FetchLocationAsync(url).Result;

            }
            catch (Exception e)
            {
                string error = e.ToString();

                return new LocationResults();
            }

        }

        public static async Task<LocationResults> FetchLocationAsync(string url)
        {
            var uri = new Uri(url);

            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.GetAsync(uri).ConfigureAwait(false); // GetLocationDetails blocks on this
                }
                else
                {
                    App.Current.MainPage.DisplayAlert("Error Retrieving Data", "There is a problem connecting to our server. Please try again.", "OK");

                    return new LocationResults();
                }

                // If the response contains content we want to read it!
                if (response.Content != null)
                {
                    Stream locations = await response.Content.ReadAsStreamAsync();
                    // From the response content, we can read the stream asynchronously.

                    try
                    {
                        using (var streamReader = new StreamReader(locations))

                        using (JsonReader reader = new JsonTextReader(streamReader))

                        {
                            JsonSerializer serializer = new JsonSerializer();

                            LocationResults locationResults = serializer.Deserialize<LocationResults>(reader);

                            return locationResults;
                        }

                    }
                    catch (JsonException e)
                    {
                        string error = e.ToString();

                        return new LocationResults();
                    }
                }

                return new LocationResults();
            }
            catch (Exception e)
            {
                string error = e.ToString();
                return new LocationResults();
            }

          
        }


        public static string FormatPhoneNumber(string curnum)
        {
            string numbers = new string(curnum.Where(char.IsDigit).ToArray());

            string area_code = "868";
            string first_part = string.Empty;
            string second_part = string.Empty;

            if (numbers.Length >= 10)
            {
                numbers = numbers.Substring(numbers.Length - 10);
            }

            if (numbers.Length == 10)
            {
                area_code = numbers.Substring(0, 3);
                first_part = numbers.Substring(3, 3);
                second_part = numbers.Substring(6, 4);
            }
            else
            {
                first_part = numbers.Substring(0, 3);
                second_part = numbers.Substring(3, 4);
            }

            return "(" + area_code + ") " + first_part + "-" + second_part;
        }


        private static async Task<ErrorResponse> SendPasswordResetAsync(string url, RegistrationDet registration)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key,Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), registration);

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("Username", registration.Username),
                new KeyValuePair<string, string>("Phonenumber", registration.Phonenumber.ToString()),
                new KeyValuePair<string, string>("MSDID", registration.Memberid),
                new KeyValuePair<string, string>("NationalID", registration.NationalID),
                new KeyValuePair<string, string>("DriverPermit", registration.DriverPermit),
                new KeyValuePair<string, string>("Passport", registration.Passport),
                new KeyValuePair<string, string>("TaxNumber", registration.TaxNumber)
            });

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = content
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    App.Current.MainPage.DisplayAlert("Error Retrieving Data", "There is a problem connecting to our server. Please try again.", "OK");

                    return new ErrorResponse();
                }

                if (response.IsSuccessStatusCode)
                {
                    return null;
                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = HelperClasses.ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }
        }

        public static bool DatesAreInTheSameWeek(DateTime date1, DateTime date2)
        {
            var cal = DateTimeFormatInfo.CurrentInfo.Calendar;
            var d1 = date1.Date.AddDays(-1 * (int)cal.GetDayOfWeek(date1));
            var d2 = date2.Date.AddDays(-1 * (int)cal.GetDayOfWeek(date2));
            return d1 == d2;
        }

        public static string Ordinal(int number)
        {

            string ordinalSuffix = number.ToString();

            if (number % 100 == 11 || number % 100 == 12 || number % 100 == 13)
                return ordinalSuffix + "th";

            switch (number % 10)
            {
                case 1:
                    ordinalSuffix += "st";
                    break;
                case 2:
                    ordinalSuffix += "nd";
                    break;
                case 3:
                    ordinalSuffix += "rd";
                    break;
                default:
                    ordinalSuffix += "th";
                    break;
            }

            return ordinalSuffix;
        }


        public static FormattedErrMsg ErrorMsgRegFormatter(ErrorResponse errorResponse)
        {
            FormattedErrMsg formattedError = new FormattedErrMsg();
           
            if (errorResponse.Message.CompareTo("Unable to Register") == 0)
            {
                formattedError.Title = "Registration";
                formattedError.Img = "phone_reg.png";
                formattedError.Height = 40;
                formattedError.Width = 40;
                formattedError.Message = "Sorry! The phone number entered was already registered. Please contact us if you have not registered this number.";
            }
            else if (errorResponse.Message.CompareTo("Unable to Verify Personal Information") == 0)
            {
                formattedError.Title = "Registration";
                formattedError.Img = "unable_to_verify.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
                formattedError.Message = "Sorry! We are unable to register you for mobile banking. Please contact us to provide more forms of identification.";
            }
            else if (errorResponse.Message.CompareTo("Already Registered") == 0)
            {
                formattedError.Title = "Registration";
                formattedError.Img = "already_registered.png";
                formattedError.Height = 40;
                formattedError.Width = 40;
                formattedError.Message = "Your account details have already been registered. If you have not registered, please contact us immediately.";
            }
            else if (errorResponse.Message.CompareTo("Not Found") == 0 || errorResponse.Message.CompareTo("Connection Error") == 0)
            {
                formattedError.Title = "";
                formattedError.Img = "unplug.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
                formattedError.Message = "There was a problem connecting to our service. Please try again." +
                   "If the problem persists, please contact us for assistance.";
            }
            else
            {
                formattedError = null;
            }
            return formattedError;
        }


        public static FormattedErrMsg CErrFormatter(ErrorResponse errorResponse)
        {
            FormattedErrMsg formattedError = new FormattedErrMsg();
            if (errorResponse.Message.CompareTo("Not Found") == 0 || errorResponse.Message.CompareTo("Connection Error") == 0)
            {
                formattedError.Title = "";
                formattedError.Img = "unplug.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
                formattedError.Message = "There was a problem connecting to our service. Please try again." +
                   "If the problem persists, please contact us for assistance.";
            }
            else
            {
                formattedError = null;
            }
            return formattedError;
        }


        public static FormattedErrMsg ResetPwdErrFormatter(ErrorResponse errorResponse)
        {
            FormattedErrMsg formattedError = new FormattedErrMsg();

            if (errorResponse.Message.ToLower().Contains("invalid information"))
            {
                formattedError.Title = "";
                formattedError.Img = "unable_to_verify.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
                formattedError.Message = "You entered the answer to your security question incorrectly for 3 consecutive times. Please contact us for assistance.";
            }
            else if (errorResponse.Message.ToLower().Contains("old password doesn't match"))
            {
                formattedError.Title = "";
                formattedError.Img = "unable_to_verify.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
                formattedError.Message = "You entered the old password incorrectly, for 3 consecutive times. Please contact us for assistance.";
            }
            else
            {
                formattedError = null;
            }

            return formattedError;
        }


        public static FormattedErrMsg ErrorMsgFormatter(ErrorResponse errorResponse,bool is_gia_details, bool already_registered)
        {
            FormattedErrMsg formattedError = new FormattedErrMsg();

            if (errorResponse.Message.CompareTo("Unable to Register") == 0)
            {
                formattedError.Title = "Registration";
                formattedError.Img = "phone_reg.png";
                formattedError.Height = 40;
                formattedError.Width = 40;
                formattedError.Message = "Sorry! The phone number entered was already registered. Please contact us if you have not registered this number.";
            }
            else if (errorResponse.Message.CompareTo("Unable to Verify Personal Information") == 0 || errorResponse.Message.CompareTo("Security check found insufficient IDs") == 0)
            {
                formattedError.Title = "Registration";
                formattedError.Message = "Sorry! We are unable to register you for mobile banking. Please contact us to provide more forms of identification.";
                formattedError.Img = "unable_to_verify.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
            
            }
            else if (errorResponse.Message.CompareTo("Already Registered") == 0)
            {
                formattedError.Title = "Registration";
                formattedError.Img = "already_registered.png";
                formattedError.Height = 40;
                formattedError.Width = 40;
                formattedError.Message = "Your GIA account details have already been registered. If you have not registered, please contact us immediately.";
            }
            else if (errorResponse.Message.CompareTo("Not Found") == 0 || errorResponse.Message.CompareTo("Connection Error") == 0)
            {
                formattedError.Title = "";
                formattedError.Img = "unplug.png";
                formattedError.Height = 60;
                formattedError.Width = 60;
                formattedError.Message = "There was a problem connecting to our service. Please try again." +
                   "If the problem persists, please contact us for assistance.";
            }
            else
                formattedError = null;

            return formattedError;
        }


        private static async Task<ErrorResponse> SendRegistrationRequestAsync(string url, RegistrationDet registration)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), registration);

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("MemberID", registration.Memberid),
                new KeyValuePair<string, string>("NationalID", registration.NationalID ),
                new KeyValuePair<string, string>("DriverPermit", registration.DriverPermit ),
                new KeyValuePair<string, string>("Passport", registration.Passport ),
                new KeyValuePair<string, string>("TaxNumber", registration.TaxNumber ),
                new KeyValuePair<string, string>("UserName", registration.Username ),
                new KeyValuePair<string, string>("Password", registration.Password ),
                new KeyValuePair<string, string>("VerificationCode", registration.VerificationCode ),
                new KeyValuePair<string, string>("Phonenumber", registration.Phonenumber.ToString()),
            });


            HttpRequestMessage request = null;

            if (serialNo.CompareTo("003-500-ucp") != 0)
            {
                request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(url),
                    Content = content
                };


                request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));
            }
            else
            {
                var googleurl = Xamarin.Forms.DependencyService.Get<INative>().get_google_url();

                var googlecontent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("googleurl", googleurl),

                    new KeyValuePair<string, string>("MemberID", registration.Memberid),
                    new KeyValuePair<string, string>("NationalID", registration.NationalID ),
                    new KeyValuePair<string, string>("DriverPermit", registration.DriverPermit ),
                    new KeyValuePair<string, string>("Passport", registration.Passport ),
                    new KeyValuePair<string, string>("TaxNumber", registration.TaxNumber ),
                    new KeyValuePair<string, string>("UserName", registration.Username ),
                    new KeyValuePair<string, string>("Password", registration.Password ),
                    new KeyValuePair<string, string>("VerificationCode", registration.VerificationCode ),
                    new KeyValuePair<string, string>("Phonenumber", registration.Phonenumber.ToString()),
                });

                request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri("https://registration-relay.example/api/SendPhone"),
                    Content = googlecontent
                };

                request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));
            }


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse() { Message = "Connection Error" };
                }



                if (response.IsSuccessStatusCode)
                {
                    string receivedRegId = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse registrationId = new ErrorResponse();

                    registrationId.RegistrationId = Convert.ToInt64(receivedRegId);
                    return registrationId;
                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = HelperClasses.ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                return ConnectErrMsgCheck(new ErrorResponse() { Message = ex.Message });
            }
        }


        private static async Task<ErrorResponse> SendGIARegRequestAsync(string url, RegistrationDet registration)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), registration);

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("MemberID", registration.Memberid),
                new KeyValuePair<string, string>("NationalID", registration.NationalID ),
                new KeyValuePair<string, string>("DriverPermit", registration.DriverPermit ),
                new KeyValuePair<string, string>("Passport", registration.Passport ),
                new KeyValuePair<string, string>("TaxNumber", registration.TaxNumber ),
                new KeyValuePair<string, string>("UserName", registration.Username ),
                new KeyValuePair<string, string>("Password", registration.Password ),
                new KeyValuePair<string, string>("VerificationCode", registration.VerificationCode ),
                new KeyValuePair<string, string>("GIAUserName", registration.GIAUsername),
                new KeyValuePair<string, string>("GIAPassword", registration.GIAPassword),
                new KeyValuePair<string, string>("Phonenumber", registration.Phonenumber.ToString()),
            });


            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = content
            };


            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse() { Message = "Connection Error" };
                }



                if (response.IsSuccessStatusCode)
                {
                    giaRegDet = JsonConvert.DeserializeObject<GIARegistration>(response.Content.ReadAsStringAsync().Result);

                    ErrorResponse registrationId = new ErrorResponse();

                    registrationId.RegistrationId = giaRegDet.registrationInfo.RegistrationId;
                    return registrationId;
                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = HelperClasses.ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                return ConnectErrMsgCheck(new ErrorResponse() { Message = ex.Message });
            }

           
        }


        public static string FormatName(string name)
        {
            string finalname = "";
            string[] nameparts = { "'" , " " };
            bool is_hyphen = false;
            string[] hyphen = { "-"};
            List<string> allparts = new List<string>() { };

            if (string.IsNullOrEmpty(name))
            {
                finalname = "";
            }
            else
            {
                foreach (string s in name.Split(nameparts, StringSplitOptions.RemoveEmptyEntries))
                {
                    allparts.Add(s);
                }

                for (int i = 0; i < allparts.Count; i++)
                {
                    allparts[i] = allparts[i].ToLower();

                    string newtitlecase = string.Copy(allparts[i].First().ToString().ToUpper() + allparts[i].Substring(1));

                    string[] hyphennamein = { "-" };

                    List<string> splitteroutput = new List<string>() { };

                    string capitalledhypname = "";

                    if (allparts[i].CompareTo("-") == 0)
                    {
                        is_hyphen = true;

                        finalname = finalname + " " + allparts[i];
                    }
                    else
                    {
                        if (!is_hyphen)
                        {
                            foreach (string s in newtitlecase.Split(hyphennamein, StringSplitOptions.RemoveEmptyEntries))
                            {
                                splitteroutput.Add(s);
                            }

                            if (splitteroutput.Count > 1) // hyphen
                            {
                                for (int j = 0; j < splitteroutput.Count; j++)
                                {
                                    if (j == 0)
                                        capitalledhypname = capitalledhypname + string.Copy(splitteroutput[j].First().ToString().ToUpper() + splitteroutput[j].Substring(1));
                                    else if (j > 0)
                                    {
                                        capitalledhypname = capitalledhypname + "-" + string.Copy(splitteroutput[j].First().ToString().ToUpper() + splitteroutput[j].Substring(1));
                                    }
                                }

                                finalname = finalname + " " + capitalledhypname;
                            }
                            else
                            {
                                finalname = finalname + " " + splitteroutput[0];
                            }
                        }
                        else
                        {
                            finalname = finalname + " " + allparts[i];
                        }
                    }
                    
                }   
            }
            return (finalname.TrimStart());
        }


        public static string FormatBillPayeeName(string str)
        {

            string lowcase = str.ToLower();

            lowcase = Regex.Replace(lowcase, @"(^\w)|(\s\w)", m => m.Value.ToUpper());

            return lowcase;
        }



        public static string Checksum(string Data, string SerialNo, object Body)
        {
            //Serialise data and body into one string to get the checksum of(Server does this when comparing checksums)


            var serialize = JsonConvert.SerializeObject(Data) + JsonConvert.SerializeObject(Body);

            SHA512 sha512 = new SHA512Managed();

            Byte[] hash = sha512.ComputeHash(System.Text.Encoding.UTF8.GetBytes(serialize + serialNo));

            string str = String.Empty;

            for (int i = 0; i < hash.Length; i++)
                str += hash[i].ToString();

            return str;
        }

        private static async Task<ErrorResponse> SendLoginRequestAsync(string url, RegistrationDet registration, string username, string password)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), registration);

            LoginInfo loginInfo = new LoginInfo
            {
                Username = username,
                Password = password
            };


            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = new StringContent(JsonConvert.SerializeObject(loginInfo), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }



                if (response.IsSuccessStatusCode)
                {
                    // Convert the Json information with Body into a Login info for us to use
                    Stream userAccountStream = await response.Content.ReadAsStreamAsync();


                    using (var streamReader = new StreamReader(userAccountStream))

                    using (var reader = new JsonTextReader(streamReader))

                    {
                        JsonSerializer serializer = new JsonSerializer();
                        try
                        {
                            loginResults = serializer.Deserialize<LoginResults>(reader);
                        }
                        catch (JsonException e)
                        {
                            string error = e.ToString();
                            return new ErrorResponse();
                        }
                        catch (Exception e1)
                        {
                            string error = e1.ToString();
                            return new ErrorResponse();
                        }
                    }

                    return null;
                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }
           
            
        }


        public static ErrorResponse ConnectErrMsgCheck(ErrorResponse error_msg)
        {
            bool is_con_err = false;

            List<string> conn_err = new List<string>() { "connection", "one or more errors occurred", "input string", "timeout", "failed to connect", "unable to reach database" };

            if (conn_err.Exists((o) => error_msg.Message.ToLower().Contains(o)))
            {
                is_con_err = true;
            }

            if (is_con_err)
            {
                error_msg.Message = "Connection Error";
            }

            return error_msg;
        }


        private static async Task<ErrorResponse> TransferFundsRequestAsync(string url, TransferInfo transferInfo)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), loggedInUserDetails);

            string receivedErrMessage;

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = new StringContent(JsonConvert.SerializeObject(transferInfo), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }



                if (response.IsSuccessStatusCode)
                {
                    string receivedContent = response.Content.ReadAsStringAsync().Result;

                    DefaultResponse ret_response = new DefaultResponse();

                    if (receivedContent!="")
                         ret_response = JsonConvert.DeserializeObject<DefaultResponse>(receivedContent);

                    DefaultResponseMessage = ret_response.ResponseMessage;

                    return null;
                }
                else
                {
                    receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }
  
        }

        private static async Task<ErrorResponse> MobileTopUpRequestAsync(string url, TopUp topUp)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), loggedInUserDetails);

            string receivedErrMessage;

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = new StringContent(JsonConvert.SerializeObject(topUp), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }



                if (response.IsSuccessStatusCode)
                {
                    string receivedContent = response.Content.ReadAsStringAsync().Result;

                    DefaultResponse ret_response = new DefaultResponse();

                    if (receivedContent != "")
                        ret_response = JsonConvert.DeserializeObject<DefaultResponse>(receivedContent);

                    DefaultResponseMessage = ret_response.ResponseMessage;

                    return null;
                }
                else
                {
                    receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }

        }

        public static void loadDataforCarousel(PanCardView.CarouselView CarouselAd)
        {
            if (loginResults.ads.Count == 0)
                return;

            CarouselAd.ItemsSource = loginResults.ads;
        }

        public static bool PasswordResetRequest(RegistrationDet registrationDetails, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/PasswordReset/" + company + "?t=1";

            results = SendPasswordResetAsync(request, registrationDetails).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool SendPasswordChangeRequest(ChangePasswordInfo changePassword, RegistrationDet registration, out ErrorResponse results)
        {

            string request = "";

            if (companyDetails.serial.CompareTo("083-570-ucp") == 0)
            {
                if (registration.GIAUsername == "" || registration.GIAUsername == null)
                {
                    request = host + "MobileConnect/v1/ChangePassword/" + company + "?t=1";
                }
                else
                    request = host + "MobileConnect/v1/ChangePassword/" + company + "?GIALogin=true";
            }
            else
                request = host + "MobileConnect/v1/ChangePassword/" + company + "?t=1";

            results = SendPasswordChangeRequestAsync(request,registration, changePassword).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool GetTransactionsList(out ErrorResponse results, string product, int subAccount)
        {
            var request = host + "MobileConnect/v1/Statement/" + company + "?product=" + product + "&subAccount="+ subAccount.ToString();

            results = GetTransactionsListAsync(request).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool GetAllBalances(out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/Balances/" + company + "?t=1";
            results = RequestBalancesAsync(request).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool GetSMSCode(out ErrorResponse results, string verification_code)
        {
            var request = host + "MobileConnect/v1/SMSVerification/" + company + "?code=" + verification_code;

            results = GetSMSCodeAsync(request).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool SendSecurityQuesResponse(RegistrationDet registrationDetails, AnswerQuestion answer, out ErrorResponse results)
        {
            var request = host + "MobileConnect/v1/PasswordReset/" + company + "?GIALogin=true"; 

            results = SendSecurityQuesResponseAsync(request, registrationDetails, answer).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool GetSecurityQuestions(out ErrorResponse results, RegistrationDet reg)
        {
            var request = host + "MobileConnect/v1/PasswordReset/" + company + "?GIALogin=true";

            results = GetSecurityQuestionsAsync(request,reg).Result;

            if (results == null)
                return true;
            else
                return false;
        }


        public static async Task<ErrorResponse> SendSecurityQuesResponseAsync(string url, RegistrationDet registration, AnswerQuestion answer)
        {
            var uri = new Uri(url);

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), registration);

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = new StringContent(JsonConvert.SerializeObject(answer), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }

                if (response.IsSuccessStatusCode)
                {
                    return null;
                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }
          
        }

        private static async Task<ErrorResponse> GetSecurityQuestionsAsync(string url, RegistrationDet registration)
        {
            var uri = new Uri(url);

            string receivedErrMessage;

            var mConnectHeader = new MConnectHeaderInfo(api_key, Xamarin.Forms.DependencyService.Get<INative>().GetAuthorConn(), registration);

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Content = new StringContent(JsonConvert.SerializeObject(registration), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("MConnect", JsonConvert.SerializeObject(mConnectHeader));


            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }

                if (response.IsSuccessStatusCode)
                {
                    securityQuestions = JsonConvert.DeserializeObject<List<string>>(response.Content.ReadAsStringAsync().Result);
                    return null;
                }
                else
                {
                    receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }
            
        }

        private static async Task<ErrorResponse> GetSMSCodeAsync(string url)
        {
            var uri = new Uri(url);

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
            };

            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }

                if (response.IsSuccessStatusCode)
                {
                    return null;
                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }

            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }

           
        }


        private static async Task<ErrorResponse> GetTransactionsListAsync(string url)
        {
            var uri = new Uri(url);

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = uri,
            };

            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request);
                }
                else
                {
                    return new ErrorResponse();
                }

                if (response.IsSuccessStatusCode)
                {
                    Stream statementStream = await response.Content.ReadAsStreamAsync();


                    using (var streamReader = new StreamReader(statementStream))

                    using (var reader = new JsonTextReader(streamReader))

                    {
                        JsonSerializer serializer = new JsonSerializer();

                        try
                        {

                            StatmentResponse statmentResponse = serializer.Deserialize<StatmentResponse>(reader);

                            if (transactionList == null)
                                transactionList = new List<Transaction>();

                            transactionList.Clear();

                            foreach (Transaction transaction in statmentResponse.Statement)
                            {
                                transactionList.Add(new Transaction()
                                {
                                    Date = transaction.Date,

                                    Description = transaction.Description,

                                    Debit = transaction.Debit,
                                    Credit = transaction.Credit,
                                    LedgerBalance = transaction.LedgerBalance,
                                    DateToDisplay = transaction.Date.ToString("ddd dd").ToString()
                                });
                            }


                            return null;
                        }
                        catch (JsonException e)
                        {
                            string error = e.ToString();
                            return new ErrorResponse();
                        }

                    }


                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }

            }
            catch (Exception ex)
            {
                ErrorResponse errorMessage = new ErrorResponse();
                string error = ex.Message;
                return errorMessage;
            }

            
        }

        private static ErrorResponse SendConfirmation(long confirmID)
        {

            ErrorResponse response = null;

            if (SendConfirmRequest(confirmID, out response))
            {
                return response;
            }
            else
                return response;

        }

        private static async Task<ErrorResponse> RequestBalancesAsync(string url)
        {
            var uri = new Uri(url);

            HttpRequestMessage request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = uri,
            };

            try
            {
                HttpResponseMessage response = null;


                if (CrossConnectivity.Current.IsConnected)
                {
                    response = await client.SendAsync(request).ConfigureAwait(false); // GetAllBalances blocks on this
                }
                else
                {
                    return new ErrorResponse() { Message = "Connection Error" };
                }


                if (response.IsSuccessStatusCode)
                {
                    Stream balancesStream = await response.Content.ReadAsStreamAsync();


                    using (var streamReader = new StreamReader(balancesStream))

                    using (var reader = new JsonTextReader(streamReader))

                    {
                        JsonSerializer serializer = new JsonSerializer();
                        try
                        {
                            allBalances = (Balances)serializer.Deserialize<Balances>(reader);

                            allDepositBal.Clear();
                            allLoanBal.Clear();
                            allShareBal.Clear();
                            filteredDepositBal.Clear();
                            filteredLoanBal.Clear();
                            filteredShareBal.Clear();

                            List<HelperClasses.SavingsBalance> FilteredSavingsBalances = new List<SavingsBalance>();

                            List<HelperClasses.LoanBalance> FilteredLoanBalances = new List<LoanBalance>();

                            foreach (SavingsBalance SavingsBalance in allBalances.SavingsBalances)
                            {
                                FilteredSavingsBalances.Add(SavingsBalance);
                            }
                            foreach (LoanBalance LoanBalance in allBalances.LoanBalances)
                            {
                                FilteredLoanBalances.Add(LoanBalance);
                            }

                            var distinctSavings = FilteredSavingsBalances.GroupBy(x => x.Product).Select(y => y.First()).ToList();

                            var distinctLoans = FilteredLoanBalances.GroupBy(x => x.Product).Select(y => y.First()).ToList();


                            foreach (SavingsBalance SavingsBalance in distinctSavings)
                            {
                                int deposit_stat = 0;

                                if (!loginResults.Products.Exists(x => x.Product == SavingsBalance.Product))
                                { deposit_stat = 2; }
                                else
                                    deposit_stat = !loginResults.Products.Find(x => x.Product == SavingsBalance.Product).BalanceEnquiry ? 2 : SavingsBalance.Product[0] == 'S' ? 1 : 0;

                                if (deposit_stat == 0) //Deposits
                                {
                                    allDepositBal.Add(SavingsBalance);

                                    SavingsBalance tmpSavbal = new SavingsBalance();

                                    tmpSavbal.Product = SavingsBalance.Product;
                                    tmpSavbal.SubAccount = SavingsBalance.SubAccount;
                                    tmpSavbal.AvailableBalance = SavingsBalance.AvailableBalance;
                                    tmpSavbal.LedgerBalance = SavingsBalance.LedgerBalance;
                                    tmpSavbal.LastTransactionDate = SavingsBalance.LastTransactionDate;

                                    if (tmpSavbal.AvailableBalance >= 0)
                                        tmpSavbal.formattedBalance = String.Format("$ {0:n}", tmpSavbal.AvailableBalance);
                                    else
                                        tmpSavbal.formattedBalance = String.Format("$ {0:n}", tmpSavbal.LedgerBalance);

                                    tmpSavbal.formattedDateAndTime = (SavingsBalance.LastTransactionDate.Year == 0001) ? "" :
                                        HelperClasses.Ordinal(SavingsBalance.LastTransactionDate.Date.Day) + SavingsBalance.LastTransactionDate.ToString(" MMM yyyy, ") +
                                        SavingsBalance.LastTransactionDate.ToString("hh:mm tt");

                                    filteredDepositBal.Add(tmpSavbal);

                                }
                                else if (deposit_stat == 1) //Shares
                                {
                                    allShareBal.Add(SavingsBalance);


                                    SavingsBalance tmpSavbal = new SavingsBalance();

                                    tmpSavbal.Product = SavingsBalance.Product;
                                    tmpSavbal.SubAccount = SavingsBalance.SubAccount;
                                    tmpSavbal.AvailableBalance = SavingsBalance.AvailableBalance;
                                    tmpSavbal.LedgerBalance = SavingsBalance.LedgerBalance;
                                    tmpSavbal.LastTransactionDate = SavingsBalance.LastTransactionDate;

                                    if (tmpSavbal.AvailableBalance >= 0)
                                        tmpSavbal.formattedBalance = String.Format("$ {0:n}", tmpSavbal.AvailableBalance);
                                    else
                                        tmpSavbal.formattedBalance = String.Format("$ {0:n}", tmpSavbal.LedgerBalance);

                                    tmpSavbal.formattedDateAndTime = (SavingsBalance.LastTransactionDate.Year == 0001) ? "" :
                                        HelperClasses.Ordinal(SavingsBalance.LastTransactionDate.Date.Day) + SavingsBalance.LastTransactionDate.ToString(" MMM yyyy, ") +
                                        SavingsBalance.LastTransactionDate.ToString("hh:mm tt");

                                    filteredShareBal.Add(tmpSavbal);
                                }
                            }
                            foreach (LoanBalance LoanBalance in distinctLoans)
                            {
                                if (loginResults.Products.Exists(x => x.Product == LoanBalance.Product))
                                {
                                    if ((loginResults.Products.Find(x => x.Product == LoanBalance.Product).BalanceEnquiry))
                                    {
                                        allLoanBal.Add(LoanBalance);

                                        LoanBalance ln_bal = new LoanBalance();

                                        ln_bal.Product = LoanBalance.Product;

                                        ln_bal.LastTransactionDate = LoanBalance.LastTransactionDate;

                                        ln_bal.SubAccount = LoanBalance.SubAccount;

                                        ln_bal.PrincipalBalance = LoanBalance.PrincipalBalance;

                                        ln_bal.InterestBalance = LoanBalance.InterestBalance;

                                        ln_bal.FeeBalance = LoanBalance.FeeBalance;

                                        ln_bal.RepaymentAmount = LoanBalance.RepaymentAmount;

                                        ln_bal.NextPaymentDate = LoanBalance.NextPaymentDate;

                                        filteredLoanBal.Add(ln_bal);
                                    }
                                }
                                else
                                {
                                    allLoanBal.Add(LoanBalance);
                                }
                            }

                            return null;
                        }
                        catch (JsonException e)
                        {
                            string error = e.ToString();
                            return new ErrorResponse();
                        }

                    }

                }
                else
                {
                    string receivedErrMessage = response.Content.ReadAsStringAsync().Result;

                    ErrorResponse errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(receivedErrMessage);

                    errorMessage = ConnectErrMsgCheck(errorMessage);

                    return errorMessage;
                }
            
            }
            catch (Exception ex)
            {
                return ConnectErrMsgCheck(new ErrorResponse() { Message = ex.Message });
            }


        }

        

        public static async Task<bool> Logout1UserCheck(ErrorResponse error_msg)
        {
            bool logout = false;
            if (error_msg.Message.CompareTo("Mobile Status is Closed") == 0)
            {
                error_msg.Message = "the mobile status is closed";
                logout = true;
            }

            if (logout)
            {
                App thisapp = (App)App.Current;
                MainNavPage masterDetail = thisapp.AppNavigation;
                var navigationPage = masterDetail.Detail as NavigationPage;
                
                navigationPage.Navigation.InsertPageBefore(new LoginPage(), navigationPage.Navigation.NavigationStack[0]);
                await navigationPage.Navigation.PopToRootAsync();

                navigationPage.Navigation.InsertPageBefore(new MainPage(), navigationPage.Navigation.NavigationStack[0]);

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Logged Out", "You have been logged out because " + error_msg.Message + ".", "OK");

            }

            return logout;
        }

        public static string getProductFullName(string productName)
        {
            for (int i = 0; i < loginResults.Products.Count; i++)
            {
                if (productName.CompareTo(loginResults.Products[i].Product) == 0)
                {
                    return loginResults.Products[i].Description;
                }
            }

            return productName;
        }

        public static int getPosition(string productName, int type, long subac)
        {
            List<SavingsBalance> savingsList = new List<SavingsBalance>();

            List<LoanBalance> loanList = new List<LoanBalance>();

            if (type == 0)
                savingsList = allDepositBal;
            else if (type == 1)
                savingsList = allShareBal;
            else if (type == 2)
                loanList = allLoanBal;

            if (type == 0 || type == 1)
            {
                for (int i = 0; i < savingsList.Count; i++)
                {
                    if (savingsList[i].Product.CompareTo(productName) == 0 && savingsList[i].SubAccount == subac)
                    {
                        return i;
                    }
                }
            }

            if (type == 2)
            {
                for (int i = 0; i < loanList.Count; i++)
                {
                    if (loanList[i].Product.CompareTo(productName) == 0 && loanList[i].SubAccount == subac)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public static bool SendRegistrationRequest(RegistrationDet registrationDetails, out ErrorResponse results, out RegistrationDet registrationResults)
        {
            int idCount = 1;

            INative native = DependencyService.Get<INative>();

            string request = "";

            if (companyDetails.serial.CompareTo("172-900-TEL") == 0 || companyDetails.serial.CompareTo("083-570-ucp") == 0 || companyDetails.serial.CompareTo("061-501-ucp") == 0)
                request = host + "MobileConnect/v1/Register/" + company + "?IDCount=" + idCount.ToString() + "&Manufacturer=" + Phone_Manufacturer + "&Model=" + Phone_Model + "&PhoneId=" + Phone_Id;
            else
                request = host + "MobileConnect/v1/Register/" + company + "?Manufacturer=" + Phone_Manufacturer + "&Model=" + Phone_Model + "&PhoneId=" + Phone_Id;

            results = SendRegistrationRequestAsync(request, registrationDetails).Result;

            registrationResults = registrationDetails;

            if (results.Message == null)
            {
                registrationResults.RegistrationId = results.RegistrationId;
                return true;
            }
            else
                return false;
        }

        public static bool SendGIARegRequest(RegistrationDet registrationDetails, out ErrorResponse results)
        {
            INative native = DependencyService.Get<INative>();

            string request = host + "MobileConnect/v1/RegisterWithGIALogin/" + company + "?Manufacturer=" + Phone_Manufacturer + "&Model=" + Phone_Model + "&PhoneId=" + Phone_Id + "&loginType=GIA";

            results = SendGIARegRequestAsync(request, registrationDetails).Result;

            if (results.Message == null)
            {
                return true;
            }
            else
                return false;
        }

        public static bool TransferFundsRequest(TransferInfo transferInfo, int email, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/TransferFunds/" + company + "?SendEmail=" + email.ToString();

            results = TransferFundsRequestAsync(request, transferInfo).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool SendConfirmRequest(long confirmNo, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/ConfirmRequest/" + company + "?Reference=" + confirmNo.ToString();

            results = ConfirmRequestAsync(request).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static ErrorResponse SendTopUpConfirmRequest(long confirmNo)
        {
            ErrorResponse results = null;

            string request = host + "MobileConnect/v1/MobileTopUp/Digicel/TTO/Confirm/" + company + "?Reference=" + confirmNo.ToString();

            results = ConfirmTopUpRequestAsync(request).Result;

            return results;
        }

        public static bool SendTopUpReq(TopUp topUp, int email, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/MobileTopUp/Digicel/TTO/" + company + "?SendEmail=" + email.ToString();

            results = MobileTopUpRequestAsync(request, topUp).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;

            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            if (status != PermissionStatus.Granted)
            {
                status = await CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        public static bool SendLoginDetails(string username, string password, bool is_gia_details, out ErrorResponse results)
        {
            RegistrationDet registration = new RegistrationDet();

            if (RegItem == null)
            {
                registration = App.Database.GetMemRegDetailsAsync(username).Result;
            }
            else
                registration = RegItem;

            google_test = false;

            if (username.CompareTo("tester1@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_1>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "27tester@mailinator.com", Memberid = "00000050", NationalID = "12345", DriverPermit = "12345", Passport = "12345", TaxNumber = "12345", Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8683448888L, VerificationCode = "" };
            }

            if (username.CompareTo("tester2@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_2>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "27tester@mailinator.com", Memberid = "04040113", NationalID = "100000001", DriverPermit = null, Passport = null, TaxNumber = null, Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8682222222L, VerificationCode = "" };
            }

            if (username.CompareTo("tester3@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_2>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "20tester@mailinator.com", Memberid = "00002496", NationalID = "19000101001", DriverPermit = "000000 A", Passport = null, TaxNumber = null, Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8683444444L, VerificationCode = "" };
            }

            if (username.CompareTo("tester4@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_2>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "27tester@mailinator.com", Memberid = "00009897", NationalID = "19000101002", DriverPermit = "000000B", Passport = null, TaxNumber = null, Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8682222222L, VerificationCode = "" };
            }

            if (username.CompareTo("tester5@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_2>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "27tester@mailinator.com", Memberid = "00010688", NationalID = "1000001", DriverPermit = null, Passport = "1234567", TaxNumber = null, Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8682222222L, VerificationCode = "" };
            }

            if (username.CompareTo("tester6@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_2>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "27tester@mailinator.com", Memberid = "00022192", NationalID = "100000002", DriverPermit = null, Passport = null, TaxNumber = "100-000-002", Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8684444444L, VerificationCode = "" };
            }

            if (username.CompareTo("tester7@demo-bank.example") == 0 && password.CompareTo("<TEST_PASSWORD_2>") == 0)
            {
                google_test = true;
                registration = new RegistrationDet() { Username = "27tester@mailinator.com", Memberid = "00009897", NationalID = "19000101002", DriverPermit = "000000B", Passport = null, TaxNumber = null, Password = AesCrypt.Encrypt("<TEST_ACCOUNT_PASSWORD>"), Phonenumber = 8682222222L, VerificationCode = "" };
            }

            password = password.Trim();

            string encryptedPassword = AesCrypt.Encrypt(password);

            username = username.Trim();

            if (google_test)
                loggedInUserDetails = registration;
            else
            {
                if (!is_gia_details)
                {
                    if (registration == null || (registration.Username.CompareTo(username) != 0 || registration.Password.CompareTo(encryptedPassword) != 0))
                    {
                        results = new ErrorResponse();
                        results.Message = "Invalid Username/Password Combination";
                        return false;
                    }
                }
            }

            loggedInUserDetails = registration;

            INative native = DependencyService.Get<INative>();

            DisplayDetails metrics = native.GetMetrics();

            string request = host + "MobileConnect/v1/Login/" + company + "?ppi=" + metrics.Density.ToString() + "&width=" + metrics.WidthPixels.ToString() + "&height=" + metrics.HeightPixels.ToString() + "&Manufacturer=" + Phone_Manufacturer + "&Model=" + Phone_Model + "&PhoneId=" + Phone_Id;

            if (is_gia_details)
                request += "&loginType=GIA";

            results = null;

            if (is_gia_details)
                results = SendLoginRequestAsync(request, registration, username, password).Result;
            else
                results = SendLoginRequestAsync(request, registration, username, registration.Password).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool SendLoanRequest(LoanRequestSubmission loanRequestSubmission, int emailSent, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/LoanRequest/" + company + "?SendEmail=" + emailSent.ToString();

            results = SendLoanRequestAsync(request, loanRequestSubmission).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool SendLetterDetails(LetterSubmission letterSubmission, int emailSent, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v2/Letters/" + company + "?SendEmail=" + emailSent.ToString();

            results = SendLetterRequestAsync(request, letterSubmission).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static bool SendChequeDetails(ChequeSubmission chequeSubmission, int emailSent, out ErrorResponse results)
        {
            string request = host + "MobileConnect/v1/ChequeRequest/" + company + "?SendEmail=" + emailSent.ToString();

            results = SendCheqReqAsync(request, chequeSubmission).Result;

            if (results == null)
                return true;
            else
                return false;
        }

        public static async Task<PermissionStatus> CheckPermissions(Permission permission)
        {
            PermissionStatus permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            bool request = false;

            if (permissionStatus == PermissionStatus.Denied)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    string content = "";

                    string title = string.Format("{0} Permission", permission);

                    if (permission == Permission.Location)
                    {
                        content += "Your current location will be displayed on the map and used for directions, nearby search results and estimated time travels.\n\n";
                    }

                    if (permission == Permission.Contacts)
                    {
                        content += "Reading your contact list is required, so you can easily make selections when performing a mobile top up.\n";
                    }

                    string question = string.Format("To use this plugin the {0} permission is required. Please go into Settings and turn on {1} for the app.", permission, permission);

                    content += question;

                    string positive = "Settings";
                    string negative = "Maybe Later";

                    Task<bool> task = Application.Current?.MainPage?.DisplayAlert(title, content, positive, negative);

                    if (task == null)
                        return permissionStatus;

                    bool result = await task;

                    if (result)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }

                    return permissionStatus;
                }

                request = true;
            }

            if (request || permissionStatus != PermissionStatus.Granted)
            {
                Dictionary<Permission, PermissionStatus> newStatus = await CrossPermissions.Current.RequestPermissionsAsync(permission);

                if (!newStatus.ContainsKey(permission))
                {
                    return permissionStatus;
                }

                permissionStatus = newStatus[permission];

                if (newStatus[permission] != PermissionStatus.Granted)
                {
                    permissionStatus = newStatus[permission];

                    string content = "";

                    string title = string.Format("{0} Permission", permission);

                    string question = string.Format("To use the plugin the {0} permission is required.", permission);

                    string positive = "Settings";
                    string negative = "Maybe Later";

                    if (permission == Permission.Location)
                    {
                        content += "Your current location will be displayed on the map and used for directions, nearby search results and estimated time travels.\n\n";
                    }

                    if (permission == Permission.Contacts)
                    {
                        content += "Reading your contact list is required, so you can easily make selections when performing a mobile top up.\n";
                    }

                    content += question;

                    Task<bool> task = Application.Current?.MainPage?.DisplayAlert(title, content, positive, negative);

                    if (task == null)
                        return permissionStatus;

                    bool result = await task;

                    if (result)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }

                    return permissionStatus;
                }
            }

            return permissionStatus;
        }


        public class MConnectHeaderInfo
        {

            public string Authconnector { get; set; }

            public DateTime DeviceDateTime { get; set; }
            public string SerialNo { get; set; }
            public string Checksum { get; set; }

            public string Encoded { get; set; }
            public string ValidationCode { get; set; }
            public RegistrationDet Info { get; set; }

            public string IMEI { get; set; }

            public MConnectHeaderInfo(string ValidationCode, string Auth, RegistrationDet registration)
            {
                INative native = DependencyService.Get<INative>();

                this.ValidationCode = ValidationCode;
                this.Authconnector = Auth;

                this.IMEI = native.GetIMEI();
                this.Info = registration;
                this.DeviceDateTime = DateTime.UtcNow;
            }


        }

        public class FeatureInfo
        {
            public long FeatureId { get; set; }
            public string FeatureName { get; set; }
            public double US_IXMETORFee { get; set; }
            public double Local_IXMETORFee { get; set; }
            public string ForexCode { get; set; }
            public double LowerLimit { get; set; }
            public double UpperLimit { get; set; }
            public double Local_CUFee { get; set; }
            public int Order { get; set; }

        }

        public class AnswerQuestion
        {
            public long QuestionNumber { get; set; }
            public string Answer { get; set; }
            public string Account { get; set; }
            
        }

        public class LoginInfo
        {

            public string Username { get; set; }
            public string Password { get; set; }
        }


        public class TopUp
        {

            public long TargetMSISDN { get; set; }

            public double Amount { get; set; }

            public long SubAccount { get; set; }

            public string Product { get; set; }

            public string ProviderReference { get; set; }

            public string ProviderResponse { get; set; }

            public string IXMETORReference { get; set; }

            public double Fee { get; set; }
        }

        public class LoginResults
        {
            public List<ProductDetails> Products { get; set; }

            public List<LetterDetails> Letters { get; set; }

            public DateTime LastLoginDate { get; set; }

            public string Firstname { get; set; }

            public string Surname { get; set; }

            public string Authcode { get; set; }

            public List<FeatureInfo> Features { get; set; }

            public List<BranchLocation> Branches { get; set; }

            public List<BillPayees> BillCompanies { get; set; }

            public List<Advertisement> ads { get; set; }

        }

        public class GIARegistration
        {
            public LoginResults LoginResultsInfo { get; set; }

            public RegistrationDet registrationInfo { get; set; }

        }

        public class BillPayees
        {
            public string CompanyId { get; set; }

            public string CompanyName { get; set; }
            public int CompanyGL { get; set; }

            public string Data { get; set; }

            public string ButtonTitle { get; set; }

            public ImageSource Image { get; set; }
        }

        public class ChequeSubmission
        {
            public string Recipient { get; set; }

            public HelperClasses.BranchLocation PickupLocation { get; set; }

            public string SourceProduct { get; set; }

            public long SourceSubAccount;

            public double Amount { get; set; }

            public double Fee { get; set; }
        }

        public class TransferInfo
        {
            public long SourceSubAccount { get; set; }

            public string SourceProduct { get; set; }

            public double Amount { get; set; }

            public string DestinationMember { get; set; }

            public long DestinationSubAccount { get; set; }

            public string DestinationProduct { get; set; }

            public string BillingAccountNumber { get; set; }

            public string Type { get; set; }

            public HelperClasses.BillPayees Company { get; set; }

            public string SourceDescription { get; set; }

            public string DestinationDescription { get; set; }

            public double Fee { get; set; }

            public string DestinationFirstName { get; set; }

            public string DestinationLastName { get; set; }

            public TransferInfo() { }

            public TransferInfo(TransferInfo transferInfo)
            {
                SourceSubAccount = transferInfo.SourceSubAccount;

                SourceProduct = transferInfo.SourceProduct;

                Amount = transferInfo.Amount;

                DestinationMember = transferInfo.DestinationMember;

                DestinationSubAccount = transferInfo.DestinationSubAccount;

                DestinationProduct = transferInfo.DestinationProduct;

                BillingAccountNumber = transferInfo.BillingAccountNumber;

                Type = transferInfo.Type;

                Company = new BillPayees();
                Company.CompanyGL = transferInfo.Company.CompanyGL;
                Company.CompanyId = transferInfo.Company.CompanyId;
                Company.CompanyName = transferInfo.Company.CompanyName;
                Company.Data = null;
                Company.ButtonTitle = null;

                SourceDescription = transferInfo.SourceDescription;

                DestinationDescription = transferInfo.DestinationDescription;

                DestinationFirstName = transferInfo.DestinationFirstName;

                DestinationLastName = transferInfo.DestinationLastName;

            }
        }

        public class LoanRequestSubmission
        {
            public string SourceProduct { get; set; }

            public string SourceDescription { get; set; }

            public double Amount { get; set; }

            public double Fee { get; set; }

            public string SubType { get; set; }
        }


        public class LetterDetails{
            public int Id { get; set; }
            public string Description { get; set; }

            public double Fee { get; set; }

            public LetterDetails(int Id, string Description,double Fee)
            {
                this.Id = Id;
                this.Description = Description;
                this.Fee = Fee;
            }
        }

        public class ProductDetails
        {

            public ProductDetails(string Product, string Description)
            {
                this.Product = Product;
                this.Description = Description;
            }
            public string Product { get; set; }

            public string Description { get; set; }

            public bool BalanceEnquiry { get; set; }

            public bool StatementRequest { get; set; }

            public bool BillPayment { get; set; }

            public bool ChequeRequest { get; set; }

            public bool LoanApplication { get; set; }

            public bool MembertoMemberSourceProduct { get; set; }

            public bool MembertoMemberDestinationProduct { get; set; }

            public bool TransferFundsSourceProduct { get; set; }

            public bool TransferFundsDestinationProduct { get; set; }

            public bool LoanTopUp { get; set; }

            public bool Moratorium { get; set; }
        }

        public class ErrorResponse
        {
            public string Message { get; set; }
            public long RegistrationId { get; set; }

            public ErrorResponse(string Message, long RegistrationId)
            {
                this.Message = Message;
                this.RegistrationId = RegistrationId;
            }
            public ErrorResponse() { }
        }

        public class FormattedErrMsg
        {
            public string Title { get; set; }
            public string Message { get; set; }
            public string Img { get; set; }
            public int Height { get; set; }
            public int Width { get; set; }
            public FormattedErrMsg(string Title, string Message, string Img, int Height, int Width)
            {
                this.Title = Title;
                this.Message = Message;
                this.Img = Img;
                this.Height = Height;
                this.Width = Width;

            }

            public FormattedErrMsg() { }
        }

        public class Person
        {
            public string Name { get; set; }

            public int Age { get; set; }
        }


        public class GPSLocation
        {
            public double Latitude { get; set; }
            public double Longitude { get; set; }

            public GPSLocation(double Latitude, double Longitude)
            {
                this.Latitude = Latitude;
                this.Longitude = Longitude;
            }
        }

        public class ATMLocation
        {
            public long Id { get; set; }

            public string Type { get; set; }

            public string Name { get; set; }

            public string Address { get; set; }

            public GPSLocation GPSCoordinates { get; set; }

            public string ATMBackgroundColor { get; set; }

            public string CashHours { get; set; } //2 hrs in 1 day
            public string BusinessHours { get; set; } //5 hrs - monday to friday

            public bool CashOrBusHrsIsVis { get; set; }

            public ATMLocation(string Type, long Id, string Name, string Address, double Latitude, double Longitude,
                string ATMBackgroundColor, string BusinessHours, string CashHours, bool CashOrBusHrsIsVis)
            {
                this.Id = Id;
                this.Name = Name;
                this.Address = Address;
                this.Type = Type;
                this.GPSCoordinates = new GPSLocation(Latitude, Longitude);
                this.ATMBackgroundColor = ATMBackgroundColor;
                this.BusinessHours = BusinessHours;
                this.CashHours = CashHours;
                this.CashOrBusHrsIsVis = CashOrBusHrsIsVis;
            }

            public ATMLocation() { }
        }


        public class BranchLocation
        {
            public long Id { get; set; }

            public string Type { get; set; }

            public string Name { get; set; }

            public string Address { get; set; }

            public GPSLocation GPSCoordinates { get; set; }

            public string phoneNumber { get; set; }

            public string imgName { get; set; }

            public string phoneImg { get; set; }

            public string BrBackgroundColor { get; set; }

            public string CashHours { get; set; } //2 hrs in 1 day
            public string BusinessHours { get; set; } //5 hrs - monday to friday

            public bool CashOrBusHrsIsVis { get; set; }

            public BranchLocation(string Type, long Id, string Name, string Address, double Latitude, double Longitude
                , string phoneNumber, string phoneImg, string BrBackgroundColor, string BusinessHours, string CashHours, bool CashOrBusHrsIsVis)
            {
                this.Id = Id;
                this.Name = Name;
                this.Address = Address;
                this.Type = Type;
                this.GPSCoordinates = new GPSLocation(Latitude, Longitude);
                this.phoneNumber = phoneNumber;
                this.imgName = "branch.png";
                this.phoneImg = "";
                this.BrBackgroundColor = BrBackgroundColor;
                this.BusinessHours = BusinessHours;
                this.CashHours = CashHours;
                this.CashOrBusHrsIsVis = CashOrBusHrsIsVis;
            }

            public BranchLocation(ATMLocation atmLocat)
            {
                this.Id = atmLocat.Id;

                this.Type = atmLocat.Type;

                this.Name = atmLocat.Name;

                this.Address = atmLocat.Address;

                this.GPSCoordinates = atmLocat.GPSCoordinates;

                this.phoneNumber = "";

                this.imgName = "atm.png";

                this.BrBackgroundColor = atmLocat.ATMBackgroundColor;

                this.BusinessHours = atmLocat.BusinessHours;

                this.CashHours = atmLocat.CashHours;

                this.CashOrBusHrsIsVis = atmLocat.CashOrBusHrsIsVis;
            }

            public BranchLocation() { }

            public BranchLocation(BranchLocation brnloc) //copy constructor
            {
                this.Id = brnloc.Id;

                this.Name = brnloc.Name;

                this.Address = brnloc.Address;

                this.Type = brnloc.Type;

                this.GPSCoordinates = brnloc.GPSCoordinates;

                this.phoneNumber = brnloc.phoneNumber;

                this.imgName = "branch.png";

                this.phoneImg = brnloc.phoneImg;

                this.BrBackgroundColor = brnloc.BrBackgroundColor;

                this.BusinessHours = brnloc.BusinessHours;

                this.CashHours = brnloc.CashHours;

                this.CashOrBusHrsIsVis = brnloc.CashOrBusHrsIsVis;
            }
        }


        public class PhoneNumbers
        {
            public string contactNumber { get; set; }
        }

        public class LocationResults
        {
            public List<ATMLocation> ATMLocations { get; set; }

            public List<BranchLocation> BranchLocations { get; set; }

            public LocationResults()
            {
                ATMLocations = new List<ATMLocation>();
                BranchLocations = new List<BranchLocation>();
            }
        }



        public class ChangePasswordInfo
        {
            public string Username { get; set; }

            public string OldPassword { get; set; }
            public string Password { get; set; }

            public ChangePasswordInfo(string Username, string OldPassword, string Password)
            {
                this.Username = Username;
                this.OldPassword = OldPassword;
                this.Password = Password;
            }

            public ChangePasswordInfo() { }
        }


        public class Balances
        {
            public List<SavingsBalance> SavingsBalances { get; set; }

            public List<LoanBalance> LoanBalances { get; set; }

            public long ConfirmationID { get; set; }

            public Balances()
            {
                SavingsBalances = new List<SavingsBalance>();
                LoanBalances = new List<LoanBalance>();
            }
        }

        public class FundsTransferHelper
        {
            public string Product { get; set; }

            public string ProductFullName { get; set; }

            public long SubAccount { get; set; }

            public double RepaymentAmount { get; set; }

            public DateTime NextPaymentDate { get; set; }
        
            public int item_no;
        }

        public class FormattedFundsTrans
        {
            public string fmtedFromAc;
            public string fmtedDestAc;
            public string fmtedAmt;
            public int fmtedEmail;
            public int is_loan;
        }

        public class FormattedMobileTopUpInfo
        {
            public string fmtedPaymentAc { get; set; }
            public string fmtdPhoneNo { get; set; }
            public string fmtdAmt { get; set; }
            public string fees { get; set; }
            public int fmtedEmail { get; set; }

            public string frmtedTotalCharges { get; set; }
        }

        public class SProviders
        {
            public string name { get; set; }
            public string imgName { get; set; }
            public int posInList { get; set; }

            public HelperClasses.FeatureInfo Info { get; set; }
        }


        public class SavingsBalance
        {
            private SavingsBalance savingsBalance;

            public SavingsBalance() { }

            public SavingsBalance(SavingsBalance savingsBalance)
            {
                this.savingsBalance = savingsBalance;
            }

            public string Product { get; set; }

            public long SubAccount { get; set; }

            public double AvailableBalance { get; set; }

            public double LedgerBalance { get; set; }

            public DateTime LastTransactionDate { get; set; }


            public string ProductFullName { get; set; }

            public string formattedBalance { get; set; } // This is the formatted string version of 1 of AvailableBalance and LedgerBalance.

            public string imgName { get; set; }

            public string formattedDateAndTime { get; set; }
        }

        public class LetterSubmission
        {
            public BranchLocation PickupLocation { get; set; }

            public LetterDetails LetterSpecifics { get; set; }

            public string Recipient { get; set; }

            public string Address { get; set; }

            public string CompanyName { get; set; }
        }

        public class LoanBalance
        {
            public string Product { get; set; }

            public long SubAccount { get; set; }

            public double PrincipalBalance { get; set; }

            public double InterestBalance { get; set; }

            public double FeeBalance { get; set; }

            public DateTime LastTransactionDate { get; set; }

            public string ProductFullName { get; set; }

            public string formattedBalance { get; set; }

            public string imgName { get; set; }

            public string formattedDateAndTime { get; set; }

            public double RepaymentAmount { get; set; }

            public DateTime NextPaymentDate { get; set; }
        }


        public class Transaction
        {
            public DateTime Date { get; set; }

            public string Description { get; set; }

            public string Debit { get; set; }

            public string Credit { get; set; }

            public string LedgerBalance { get; set; }

            public string DateToDisplay { get; set; }
        }

        public class StatmentResponse
        {
            public List<HelperClasses.Transaction> Statement { get; set; }

            public long ConfirmationID { get; set; }

            public string Message { get; set; }

            public Balances newBalances { get; set; }
        }

        public class DefaultResponse
        {
            public long ConfirmationID { get; set; }

            public Balances newBalances { get; set; }

            public string ResponseMessage { get; set; }
        }

        public class Advertisement
        {
            public long Id { get; set; }
            public string Data { get; set; }

            public string Url { get; set; }

            public string Description { get; set; }

            public string Extension { get; set; }

            public ImageSource Image { get; set; }
        }
    }
}
