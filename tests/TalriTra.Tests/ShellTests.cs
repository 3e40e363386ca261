/*
 * Walks the app's start: tenant registration, the user access check, login with its configuration,
 * and Home. Each test uses a fresh Rig whose phone begins on the registration page, and results
 * are read from the screens and from the phone's local database and static settings.
 */
using TalriTra.DB;

namespace TalriTra.Tests;

/// <summary>Tenant registration, the user access check, login and Home, from the phone's start.</summary>
public class ShellTests
{
    [Fact]
    public void Registering_the_tenant_keeps_it_and_opens_the_user_access_check()
    {
        using var rig = new Rig();
        rig.Phone.WaitFor("== TenantRegistrionPage");
        // The lowercase ID is accepted for the seed's tenant.
        rig.Phone.Type("Tenant ID", "talri01");
        rig.Phone.Tap("REGISTER");

        rig.Phone.WaitFor("== UserAccessPage");
        var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
        Assert.Equal("L001", tenant.LocCode);
        Assert.Equal(rig.ServerUrl, tenant.TenantAPIUrl);
        // Registration stores the server's URL for the tenant and also makes it the app's active
        // URL.
        Assert.Equal(rig.ServerUrl, Constants.ApplicationURL);
    }

    [Fact]
    public void Registration_refuses_an_empty_or_unknown_tenant_id_and_stores_nothing()
    {
        using var rig = new Rig();
        rig.Phone.WaitFor("Tenant ID");
        rig.Phone.Tap("REGISTER");
        rig.Dismiss("Please Enter Tenant ID");

        rig.Phone.Type("Tenant ID", "NOSUCH");
        rig.Phone.Tap("REGISTER");
        rig.Dismiss("Invalid Tenant ID");
        // Neither refusal stores tenant details, so a restart still opens on registration.
        Assert.Null(LordaliaLocalDB.Instance.GetTenantAPIURLInfo());

        rig.Restart();
        rig.Phone.WaitFor("== TenantRegistrionPage");
    }

    [Fact]
    public void User_access_check_opens_login_for_a_user_of_the_location()
    {
        using var rig = new Rig();
        Screen screen = rig.Register();
        // The login page shows the location's name.
        Assert.True(screen.Contains("MAIN STORE"), screen.Text);
    }

    [Fact]
    public void User_access_check_refuses_a_wrong_password_and_a_user_of_another_location()
    {
        using var rig = new Rig();
        rig.Phone.WaitFor("Tenant ID");
        rig.Phone.Type("Tenant ID", Rig.TenantId);
        rig.Phone.Tap("REGISTER");
        rig.Phone.WaitFor("== UserAccessPage");

        rig.Phone.Type("Username", "asha");
        rig.Phone.Type("Enter Password", "nope");
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Unauthorized User Or Invalid Credentials");

        rig.Phone.Type("Username", "ravi");
        rig.Phone.Type("Enter Password", "ravi123");
        rig.Phone.Tap("SUBMIT");
        // A wrong password and a user of another location get the same message.
        rig.Dismiss("Unauthorized User Or Invalid Credentials");
        rig.Phone.WaitFor("== UserAccessPage");
    }

    [Fact]
    public void A_later_start_shows_login_and_a_valid_user_reaches_home_with_the_configuration()
    {
        using var rig = new Rig();
        rig.Register();
        rig.Restart();
        // These statics survive the restart, so they are cleared first. The asserts after login
        // then show that login itself set them from the server's configuration.
        LordaliaLocalDB.WeightBarcodeEnable = false;
        LordaliaLocalDB.BarcodeLength = 0;
        LordaliaLocalDB.CheckIsDigitLength = 0;

        Screen login = rig.Phone.WaitFor("== LoginPage");
        Assert.True(login.Contains("TALRI MART") && login.Contains("MAIN STORE"), login.Text);
        rig.Phone.Type("Username", "asha");
        rig.Phone.Type("Enter Password", "asha123");
        rig.Phone.Tap("LOGIN");

        rig.Phone.WaitFor("== HomePage");
        Assert.Equal("7", LordaliaLocalDB.UserId);
        Assert.True(LordaliaLocalDB.WeightBarcodeEnable);
        Assert.Equal(5, LordaliaLocalDB.BarcodeLength);
        Assert.Equal(1, LordaliaLocalDB.CheckIsDigitLength);
    }

    [Fact]
    public void Login_refuses_empty_fields_a_wrong_password_another_location_and_no_network()
    {
        using var rig = new Rig();
        rig.Register();
        rig.Phone.Tap("LOGIN");
        rig.Dismiss("Please Enter User Name and Password");

        rig.Phone.Type("Username", "asha");
        rig.Phone.Type("Enter Password", "wrong");
        rig.Phone.Tap("LOGIN");
        rig.Dismiss("Invalid Credentials");

        rig.Phone.Type("Username", "ravi");
        rig.Phone.Type("Enter Password", "ravi123");
        rig.Phone.Tap("LOGIN");
        // Login checks run in order: empty fields, then password, then location.
        rig.Dismiss("You are from different location");

        rig.Phone.Radio(false);
        rig.Phone.Tap("LOGIN");
        // Without network, login shows two popups in turn and then stays on the login page.
        rig.Phone.WaitFor("Network Error");
        rig.Dismiss("Mobile Data Error");
        rig.Phone.WaitFor("== LoginPage");
    }

    [Fact]
    public void Home_shows_the_store_and_keeps_the_back_button()
    {
        using var rig = new Rig();
        Screen home = rig.Login();
        Assert.True(home.Contains("Talri Mart") && home.Contains("Main Store"), home.Text);
        // Back on Home does not leave it, and Settle lets the back press be handled before the
        // check.
        rig.Phone.Back();
        rig.Phone.Settle();
        rig.Phone.WaitFor("== HomePage");
    }
}
