/*
 * Runs the log-in page: logInUser copies the two entries into App's shared globals, starts a fresh
 * current user and quote collection, and calls App.userLogIn when both values are non-empty.
 * Typing in either entry resets the error text. Finishing the username entry moves focus to the
 * password entry, and finishing the password entry submits.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;






namespace WelreNix
{
    public partial class main_LogIn : ContentPage
    {
        public string resolution;
        public double magnifier;
        public string errorMessage;


        public main_LogIn()
        {
            InitializeComponent();

            // Publishes this instance in App's shared field so other code can reach the page's
            // public methods.
            App.glbLogInPage = this;
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);


        }



        public void submit_Clicked(object sender, EventArgs e)
        {
            logInUser();

            return;
        }

        public void logInUser()
        {
            App.glbUserName = usernameEntry.Text;
            App.glbUserPWD = userPWDEntry.Text;
            // The globals are replaced before validation, so even a rejected attempt resets the
            // current user and empties the quote collection.
            App.glbCurrentUser = new userData();
            App.glbUserQuotes = new ObservableCollection<userQuote>();

            bool isCredentialsReal = false;
            if (App.glbUserName != null && App.glbUserPWD != null)
                if (App.glbUserName.Length > 0 && App.glbUserPWD.Length > 0)
                {
                    isCredentialsReal = true;
                    App.userLogIn();
                }

                // Despite its indentation, this check sits outside both null and length ifs, so it
                // runs on every call; a null password, for example, leaves the flag false and
                // shows the message.
                if (isCredentialsReal == false)
            {
                errorMessage = "Invalid Log In";
                setErrorMessage();
            }

            return;
        }


        public void autoFillLogIn(string username)
        {
            usernameEntry.Text = username;
            userPWDEntry.Focus();
            return;
        }

        public void userNameText_Changed(object sender, EventArgs e)
        {
            resetErrorMessage();
            return;
        }
        public void userNameText_Completed(object sender, EventArgs e)
        {
            userPWDEntry.Focus();
            return;
        }
        public void userPWDText_Changed(object sender, EventArgs e)
        {
            resetErrorMessage();
            return;
        }
        public void userPWDText_Completed(object sender, EventArgs e)
        {
            logInUser();
            return;
        }


        public void resetErrorMessage()
        {
            // A single space rather than an empty string keeps the label holding text.
            errorMessage = " ";
            errorStack.Opacity = 0;
            setErrorMessage();

            return;
        }
        public void setErrorMessage()
        {

            error_lbl.Text = errorMessage;
            errorStack.Opacity = 1;
     


            return;
        }

        public void clearFields()
        {
            usernameEntry.Text = "";
            userPWDEntry.Text = "";

            errorMessage = "User does not exist";
            setErrorMessage();
            usernameEntry.Focus();
            return;
        }
    }
}
