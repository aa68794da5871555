/*
 * Runs the login call and drives the form's visual state. The view's Login event starts an async
 * call to the client. Loading and Error are the only stored state. The other properties are
 * derived from them and re-notified whenever they change. A non-null token is passed, with the
 * username, to the owner's callback.
 */
using System;
using System.Windows;
using TorvaRia.Services;

namespace TorvaRia.UI.Login
{
    public class LoginViewModel : ViewModel<LoginView>
    {
        private LoginClient _client;
        private Action<string, string> _onLoggedIn;
        private bool _loading;
        private bool _error;

        public LoginViewModel(LoginClient client, Action<string, string> onLoggedIn)
        {
            _client = client;
            _onLoggedIn = onLoggedIn;

            View.Login += View_Login;
        }
        public string Username { get; set; }
        /// <summary>
        /// Each property that reads Loading is re-notified here, so the button, the loader and the
        /// form switch together.
        /// </summary>
        public bool Loading
        {
            get { return _loading; }
            set
            {
                _loading = value;
                Notify(() => CanLogin);
                Notify(() => LoaderVisibility);
                Notify(() => LoginVisibility);
            }
        }

        public bool Error
        {
            get { return _error; }
            set
            {
                _error = value;
                Notify(() => ErrorVisibility);
            }
        }

        /// <summary>
        /// Loading is set for the length of the login call, so the loader shows and CanLogin
        /// refuses a second click meanwhile.
        /// </summary>
        private async void View_Login(string password)
        {
            Loading = true;
            var token = await _client.Login(Username, password);
            Loading = false;
            // Error is set only after the call returns, so a failure from an earlier try stays
            // true during a retry. ErrorVisibility hides it while Loading is true.
            Error = token == null;

            // A null token means failure. The owner is called back only on success.
            if (token != null)
            {
                _onLoggedIn(token, Username);
            }
        }

        public bool CanLogin { get { return !Loading; } }
        public Visibility LoaderVisibility
        {
            get
            {
                if (!Loading)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public Visibility LoginVisibility
        {
            get
            {
                if (Loading)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Shown only when both Error is true and Loading is false. For example, a second try after
        /// a failure keeps Error true but hides the message until the new result arrives.
        /// </summary>
        public Visibility ErrorVisibility
        {
            get
            {
                if (Loading || !Error)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }
    }
}
