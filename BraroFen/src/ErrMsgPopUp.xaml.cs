/*
 * Shows an error pop-up whose title, image, image size and message come from the shared
 * HelperClasses.formattedErrMsg, and sends its "call us" action back to the page that opened it.
 * One constructor takes the login page and, optionally, the registration page. The other takes any
 * page plus a string key, and the key picks which typed field holds that page. CallUsNowTapped
 * closes the pop-up and then calls the contact method on whichever caller was recorded, while
 * OKTapped only closes it. Callers must fill HelperClasses.formattedErrMsg before constructing,
 * since the labels are set once in the constructor and never refreshed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ErrMsgPopUp 
	{
		/// <summary>
		/// Holds the shared error object read at construction; its Message fills the prompt label.
		/// </summary>
		HelperClasses.FormattedErrMsg formattedErr = null;
		/// <summary>
		/// Caller references. Only the field matching the constructor used, or the key passed, is
		/// set for a given instance; the rest stay null.
		/// </summary>
		LoginPage LoginPg = null;
		RegistrationPage registrationPage = null;
		BillPaymentConfirmationPage billPaymentConfirm = null;
		CheqConfirmPage cheqConfirmPage = null;
		ConfirmMorReq confirmMorReq = null;
		ConfirmQuickCash confirmQuickCash = null;
		ConfirmTopUp confirmTopUp = null;
		LettersConfirmationPage lettersConfirmationPage = null;
		TransferFundsConfirmationPage transferFundsConfirmationPage = null;
		BillPaymentDetails billPaymentDetails = null;
		ChangePasswordPage changePasswordPage = null;
		FundsTransferPage fundsTransferPage = null;
		ManagePayeePage managePayeePage = null;
		MobileTopUpPage mobileTopUpPage = null;
		PayLoanPage payLoanPage = null;
		RequestCheque requestCheque = null;
		ResetPasswordPage resetPasswordPage = null;
		SetNewPasswordPage setNewPasswordPage = null;
		TransactionHistoryPage transactionHistoryPage = null;
		TransferFundsDetails transferFundsDetails = null;
		HomePage homePage = null;
		MainNavPage mainNavPage = null;
		Views.SMSAuthenticationPopUpPage smsAuthPopUpPage = null;

		/// <summary>
		/// Key naming the calling page. An empty key means the login/registration constructor was
		/// used, and CallUsNowTapped then skips the key dispatch.
		/// </summary>
		String pageDescrip = "";

		/// <summary>
		/// The caller passed to the key-based constructor; it stays null for the login/registration
		/// constructor.
		/// </summary>
		Page page = null;

		/// <summary>
		/// Used from the login or registration flow. The contact action goes to LoginPg if it is
		/// non-null, otherwise to registrationPage.
		/// </summary>
		public ErrMsgPopUp(LoginPage LoginPg, RegistrationPage registrationPage = null)
		{
			InitializeComponent ();

			// Clearing the key keeps CallUsNowTapped from reaching the page dispatch, so only the
			// login or registration branch can run.
			pageDescrip = "";
			page = null;
			formattedErr = HelperClasses.formattedErrMsg;
			this.LoginPg = LoginPg;
			this.registrationPage = registrationPage;

			titleMsg.Text = HelperClasses.formattedErrMsg.Title;
			displayImg.Source = HelperClasses.formattedErrMsg.Img;
			displayImg.HeightRequest = HelperClasses.formattedErrMsg.Height;
			displayImg.WidthRequest = HelperClasses.formattedErrMsg.Width;
			displayPrompt.Text = formattedErr.Message;
		}

		/// <summary>
		/// The key must equal one of the literals below exactly, case included (for example
		/// "mobileTopUpPage" starts lower-case). pageDescrip must not be null, because CompareTo is
		/// called on it. page must be the type that matches the key, or the cast throws
		/// InvalidCastException. An unmatched key sets no typed field, and the call-us tap then
		/// only closes the pop-up.
		/// </summary>
		public ErrMsgPopUp(Page page, String pageDescrip)
		{
			InitializeComponent ();

			this.page = page;
			this.pageDescrip = pageDescrip;

			if (pageDescrip.CompareTo("BillPaymentConfirm") == 0)
			{
				billPaymentConfirm = (BillPaymentConfirmationPage)page;
			}
			else if (pageDescrip.CompareTo("CheqConfirmPage") == 0)
			{
				cheqConfirmPage = (CheqConfirmPage)page;
			}
			else if (pageDescrip.CompareTo("ConfirmMorReq") == 0)
			{
				confirmMorReq = (ConfirmMorReq)page;
			}
			else if (pageDescrip.CompareTo("ConfirmQuickCash") == 0)
			{
				confirmQuickCash = (ConfirmQuickCash)page;
			}
			else if (pageDescrip.CompareTo("ConfirmTopUp") == 0)
			{
				confirmTopUp = (ConfirmTopUp)page;
			}
			else if (pageDescrip.CompareTo("LetterConfirmationPg") == 0)
			{
				lettersConfirmationPage = (LettersConfirmationPage)page;
			}
			else if (pageDescrip.CompareTo("TransFundsConfirmPg") == 0)
			{
				transferFundsConfirmationPage = (TransferFundsConfirmationPage)page;
			}
			else if (pageDescrip.CompareTo("BillPaymentDetails") == 0)
			{
				billPaymentDetails = (BillPaymentDetails)page;
			}
			else if (pageDescrip.CompareTo("ChangePasswordPage") == 0)
			{
				changePasswordPage = (ChangePasswordPage)page;
			}
			else if (pageDescrip.CompareTo("FundsTransferPage") == 0)
			{
				fundsTransferPage = (FundsTransferPage)page;
			}
			else if (pageDescrip.CompareTo("HomePage") == 0)
			{
				homePage = (HomePage)page;
			}
			else if (pageDescrip.CompareTo("ManagePayeePage") == 0)
			{
				managePayeePage = (ManagePayeePage)page;
			}
			else if (pageDescrip.CompareTo("mobileTopUpPage") == 0)
			{
				mobileTopUpPage = (MobileTopUpPage)page;
			}
			else if (pageDescrip.CompareTo("PayLoanPage") == 0)
			{
				payLoanPage = (PayLoanPage)page;
			}
			else if (pageDescrip.CompareTo("RequestCheque") == 0)
			{
				requestCheque = (RequestCheque)page;
			}
			else if (pageDescrip.CompareTo("ResetPwdPage") == 0)
			{
				resetPasswordPage = (ResetPasswordPage)page;
			}
			else if (pageDescrip.CompareTo("SetNewPasswordPage") == 0)
			{
				setNewPasswordPage = (SetNewPasswordPage)page;
			}
			else if (pageDescrip.CompareTo("TransactionHistoryPage") == 0)
			{
				transactionHistoryPage = (TransactionHistoryPage)page;
			}
			else if (pageDescrip.CompareTo("TransferFundsDetails") == 0)
			{
				transferFundsDetails = (TransferFundsDetails)page;
			}
			else if (pageDescrip.CompareTo("MainNavPage") == 0)
			{
				mainNavPage = (MainNavPage)page;
			}
			else if (pageDescrip.CompareTo("SMSAuthenticationPg") == 0)
			{
				smsAuthPopUpPage = (Views.SMSAuthenticationPopUpPage)page;
			}
			// In this constructor LoginPg and registrationPage stay null, so only the key-based
			// dispatch can act on a call-us tap.
			formattedErr = HelperClasses.formattedErrMsg;

			titleMsg.Text = HelperClasses.formattedErrMsg.Title;
			displayImg.Source = HelperClasses.formattedErrMsg.Img;
			displayImg.HeightRequest = HelperClasses.formattedErrMsg.Height;
			displayImg.WidthRequest = HelperClasses.formattedErrMsg.Width;
			displayPrompt.Text = formattedErr.Message;
		}

		/// <summary>
		/// Closes the pop-up, then hands off to the caller's contact screen. For example, after new
		/// ErrMsgPopUp(page, "HomePage") the tap reaches homePage.ContactPage().
		/// </summary>
		void CallUsNowTapped(object sender, EventArgs e)
		{
			// Not awaited, so the caller's contact method starts while the pop-up is still being
			// removed.
			Navigation.PopPopupAsync();
			// If both pages were supplied, the login page wins and the registration page is not
			// called.
			if (LoginPg != null)
				LoginPg.ContactUsPg();
			else if (registrationPage != null)
				registrationPage.ContactPage();

			// The empty key set by the first constructor stops here. Pages passed through the
			// first constructor never reach the dispatch below.
			if (pageDescrip.Length > 0)
			{
				// Each branch calls the field the constructor filled for the same key, so any key
				// added here must also be added to the constructor, or the field stays null.
				if (pageDescrip.CompareTo ("BillPaymentConfirm") == 0) {
					
					billPaymentConfirm = (BillPaymentConfirmationPage)page;

					billPaymentConfirm.ContactPage ();

				} else if (pageDescrip.CompareTo ("CheqConfirmPage") == 0) {

					cheqConfirmPage = (CheqConfirmPage)page;

					cheqConfirmPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("ConfirmMorReq") == 0) {

					confirmMorReq.ContactPage ();

				} else if (pageDescrip.CompareTo ("ConfirmQuickCash") == 0) {

					confirmQuickCash.ContactPage ();

				} else if (pageDescrip.CompareTo ("ConfirmTopUp") == 0) {

					confirmTopUp.ContactPage ();

				} else if (pageDescrip.CompareTo ("LetterConfirmationPg") == 0) {

					lettersConfirmationPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("TransFundsConfirmPg") == 0) {

					transferFundsConfirmationPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("BillPaymentDetails") == 0) {

					billPaymentDetails.ContactPage ();

				} else if (pageDescrip.CompareTo ("ChangePasswordPage") == 0) {

					changePasswordPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("FundsTransferPage") == 0) {

					fundsTransferPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("HomePage") == 0) {

					homePage.ContactPage ();

				} else if (pageDescrip.CompareTo ("ManagePayeePage") == 0) {

					managePayeePage.ContactPage ();

				} else if (pageDescrip.CompareTo ("mobileTopUpPage") == 0) {

					mobileTopUpPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("PayLoanPage") == 0) {

					payLoanPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("RequestCheque") == 0) {

					requestCheque.ContactPage ();

				} else if (pageDescrip.CompareTo ("ResetPwdPage") == 0) {

					resetPasswordPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("SetNewPasswordPage") == 0) {

					setNewPasswordPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("TransactionHistoryPage") == 0) {

					transactionHistoryPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("TransferFundsDetails") == 0) {

					transferFundsDetails.ContactPage ();

				} else if (pageDescrip.CompareTo ("MainNavPage") == 0) {

					mainNavPage.ContactPage ();

				} else if (pageDescrip.CompareTo ("SMSAuthenticationPg") == 0) {

					smsAuthPopUpPage.ContactPage ();

				}
			}

		}

		/// <summary>
		/// Only dismisses the pop-up and does not notify the calling page.
		/// </summary>
		async void OKTapped(object sender, EventArgs e)
		{
			// Ignores a second OK tap until the pop-up has closed.
			if (IsBusy) return;
			IsBusy = true;
			await Navigation.PopPopupAsync();
			// Cleared only after the pop has finished, so any taps made while the pop-up is
			// closing are dropped.
			IsBusy = false;
		}
	}
}
