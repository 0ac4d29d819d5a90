/*
 * Starts the app and checks that it opens on the login page, and that tapping its email button
 * leads to the email login page.
 */
using WeldeRio.Views;
using Xunit;
using static WeldeRio.Tests.AppDriver;

namespace WeldeRio.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppOpensOnLoginPageWhoseEmailButtonOpensEmailLogin()
        {
            Start();
            Assert.IsType<LoginPage>(Top);

            Tap("emailLoginButton");

            UntilOn<LoginEmailPage>();
        }
    }
}
