/*
 * Each test drives a real Player process against its own server process and checks what a user
 * would see. Input goes in as "type" and "click" commands through Do. Results are read back by
 * polling the Player's screen dump until a text shows or goes (ShowUntil, ShowUntilGone). Server
 * calls are checked by waiting for lines in the server log, counted from a LineCount taken
 * beforehand. A restart is simulated by quitting a player and starting a new one over the same
 * DataDir, so saved login files carry over. Both the server and every player registered in the
 * list are disposed after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The account jobs (issue 3), each run from the Player against the replacement server as a user runs them.
public class AccountJobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh server here and stops
    /// it in Dispose.
    /// </summary>
    readonly ServerProcess server = ServerProcess.Start();
    /// <summary>
    /// Dispose closes only players held here; a player started with PlayerProcess.Start directly
    /// must be added by hand, as the unreachable-server test does.
    /// </summary>
    readonly List<PlayerProcess> players = new List<PlayerProcess>();

    public void Dispose()
    {
        // Players are disposed newest first and all before the server; for the test that stops the
        // server mid-run, this server.Dispose is a second call.
        for (int i = players.Count - 1; i >= 0; i--) players[i].Dispose();
        server.Dispose();
    }

    /// <summary>
    /// Passing an earlier player's DataDir starts the Player over that player's saved files; null
    /// is handed on to PlayerProcess.Start as it is.
    /// </summary>
    PlayerProcess Start(string dataDir = null)
    {
        PlayerProcess player = PlayerProcess.Start(server, dataDir);
        players.Add(player);
        return player;
    }

    // An account made on the server, logged in from the login view; the screen is home once the toast is gone.
    PlayerProcess LoggedIn(string mobile, string password)
    {
        server.CreateAccount(mobile, password);
        PlayerProcess player = Start();
        // Do runs its commands in the order given: both fields are filled before the button is
        // pressed.
        player.Do("type UserInput " + mobile, "type PwdInput " + password, "click LoginBtn");
        player.ShowUntil("登录成功!");
        player.ShowUntilGone("登录成功!");
        return player;
    }

    /// <summary>
    /// Update(server, 101, 0) writes
    /// {"status":1,"build_code":101,"desc":"修复问题","url":"&lt;BaseUrl&gt;/files/download/","force_update":0};
    /// the tests below show the Player treating 101 as newer and 100 as not, and status 0 as no
    /// update.
    /// </summary>
    static void Update(ServerProcess server, int buildCode, int force, int status = 1)
    {
        server.WriteData("update_client.json", "{\"status\":" + status + ",\"build_code\":" + buildCode
            + ",\"desc\":\"修复问题\",\"url\":\"" + server.BaseUrl + "/files/download/\",\"force_update\":" + force + "}");
    }

    [Fact]
    public void StartWithNothingSavedOpensTheLoginView()
    {
        // ShowUntil returns the dump that contained the text, so the check runs on that same
        // screen.
        string screen = Start().ShowUntil("[ViewLogin(Clone)]");
        Assert.DoesNotContain("[ViewHome", screen);
    }

    [Fact]
    public void LoginAlertsOnEmptyFieldsToastsOnAWrongPasswordAndGoesHomeOnTheRightOne()
    {
        server.CreateAccount("13900000001", "abc1234");
        PlayerProcess player = Start();
        // With both fields empty the alert names the mobile first; only once it is typed does the
        // password alert come.
        player.Do("click LoginBtn");
        Assert.Contains("Content: label \"请输入手机号码，\"", player.ShowUntil("[AlertWithoutTitle]"));
        // "click Yes" closes each alert before the next input, since it stays on screen until
        // then.
        player.Do("click Yes", "type UserInput 13900000001", "click LoginBtn");
        Assert.Contains("Content: label \"请输入密码，\"", player.ShowUntil("[AlertWithoutTitle]"));
        player.Do("click Yes", "type PwdInput abc9999", "click LoginBtn");
        player.ShowUntil("Content: label \"登录失败!\"");
        // Waiting the failure toast out keeps the retry from being covered by it.
        player.ShowUntilGone("登录失败!");
        player.Do("type PwdInput abc1234", "click LoginBtn");
        string screen = player.ShowUntil("Content: label \"登录成功!\"");
        Assert.Contains("[ViewHome(Clone)]", screen);
        Assert.DoesNotContain("[ViewLogin", screen);
        // A successful login leaves the token response in the player's data folder, which the
        // restart tests start over.
        Assert.True(File.Exists(Path.Combine(player.DataDir, "Data/Server/TokenResponseModel.json")));
    }

    [Fact]
    public void StartWithASavedUserLoginGoesHomeWithoutAsking()
    {
        PlayerProcess first = LoggedIn("13900000002", "abc1234");
        first.Quit();
        // The log count is taken before the restart so WaitForLine skips the first player's login
        // and can only match one made by the second.
        int from = server.LineCount;
        PlayerProcess second = Start(first.DataDir);
        string screen = second.ShowUntil("[ViewHome(Clone)]");
        Assert.DoesNotContain("[ViewLogin", screen);
        // Reaching home from saved files is not enough: the restart must also log in on the server
        // again.
        server.WaitForLine(l => l.EndsWith("/api/login -> 200"), from);
    }

    [Fact]
    public void TrialLoginToastsAndGoesHomeAndTheSavedVisitorStartsAtHome()
    {
        PlayerProcess first = Start();
        first.Do("click TryBtn");
        string screen = first.ShowUntil("Content: label \"试用用户登录成功!\"");
        Assert.Contains("[ViewHome(Clone)]", screen);
        Assert.DoesNotContain("[ViewLogin", screen);
        first.Quit();
        int from = server.LineCount;
        PlayerProcess second = Start(first.DataDir);
        Assert.DoesNotContain("[ViewLogin", second.ShowUntil("[ViewHome(Clone)]"));
        // A saved trial user is restored through get_visitor rather than a login call.
        server.WaitForLine(l => l.EndsWith("/api/get_visitor -> 200"), from);
    }

    // A trial login or a login that cannot reach the server says so: with no endpoint list from the start (nothing
    // listens at its address), and once the server stopped after the list came.
    [Fact]
    public void ATrialLoginOrALoginThatCannotReachTheServerToastsThatItFailed()
    {
        string nowhere = "http://127.0.0.1:1/app/simple/api/v1/vrinterfaces/getInterfacesList";
        // Both endpoint-list variables point at the same dead address, so the Player gets no list
        // whichever one it reads.
        PlayerProcess down = PlayerProcess.Start(server, env: new Dictionary<string, string> { ["APP_INTERFACE_URL"] = nowhere, ["APP_INTERFACE_URL_TEST"] = nowhere });
        // Started directly to pass env, so it is added to players by hand for Dispose.
        players.Add(down);
        down.Do("click TryBtn");
        Assert.Contains("[ViewLogin(Clone)]", down.ShowUntil("Content: label \"试用用户登录失败!\""));
        down.ShowUntilGone("试用用户登录失败!");
        down.Do("type UserInput 13900000009", "type PwdInput abc1234", "click LoginBtn");
        Assert.Contains("[ViewLogin(Clone)]", down.ShowUntil("Content: label \"登录失败!\""));

        PlayerProcess player = Start();
        // Waiting for the served endpoint list first makes the later failure come from the trial
        // login call, not from a missing list.
        server.WaitForLine(l => l.EndsWith("getInterfacesList -> 200"));
        // The server stays down for the rest of the test; Dispose calls this again.
        server.Dispose();
        player.Do("click TryBtn");
        Assert.Contains("[ViewLogin(Clone)]", player.ShowUntil("Content: label \"试用用户登录失败!\""));
    }

    [Fact]
    public void RegisterTakesTheSmsCodeAndTheNewAccountLogsIn()
    {
        PlayerProcess player = Start();
        // Letters in the mobile are refused before any code is asked for.
        player.Do("click RegUser", "type MobileInput abcdefghijk", "click BtnGetVCode");
        Assert.Contains("Content: label \"手机号码有误，请重新输入\"", player.ShowUntil("[AlertWithoutTitle]"));
        player.Do("click Yes", "type MobileInput 13900000003", "click BtnGetVCode");
        string screen = player.ShowUntil("获取成功，系统正在发送验证码，请稍后!");
        Assert.Contains("Label: label \"60 秒\"", screen);
        // Seeing 59 after 60 shows the countdown ticks rather than a fixed label.
        player.ShowUntil("Label: label \"59 秒\"");
        player.ShowUntilGone("获取成功");
        // SmsCode reads from the server the code issued for that mobile and purpose: "register"
        // here, "forget" for password resets.
        string code = server.SmsCode("13900000003", "register");

        // A password is 7 to 15 letters and digits: a short one, or one with a symbol, is refused.
        foreach (string bad in new[] { "abc", "abc1234!" })
        {
            // Each bad password goes with a matching confirmation and the real code, so only the
            // password itself can cause the alert.
            player.Do("type PasswordInput " + bad, "type ComfirmPasswordInput " + bad, "type VCodeInput " + code, "click BtnReg");
            Assert.Contains("Content: label \"密码有误,请重新输入\"", player.ShowUntil("[AlertWithoutTitle]"));
            player.Do("click Yes");
        }
        player.Do("type PasswordInput abc1234", "type ComfirmPasswordInput abc1235", "type VCodeInput " + code, "click BtnReg");
        Assert.Contains("Content: label \"密码不一致,请重新输入\"", player.ShowUntil("[AlertWithoutTitle]"));
        // The wrong code is "000000", or "111111" when the real code happens to be "000000", so it
        // always differs.
        player.Do("click Yes", "type ComfirmPasswordInput abc1234", "type VCodeInput " + (code == "000000" ? "111111" : "000000"), "click BtnReg");
        server.WaitForLine(l => l.Contains("/api/register -> 403"));
        // After the server's 403 the loading mark goes and the register view stays with no alert
        // or toast, so the refusal is silent.
        screen = player.ShowUntilGone("[Loading]");
        Assert.Contains("[ViewRegister(Clone)]", screen);
        Assert.DoesNotContain("Content:", screen);

        // Only the code is retyped: the password fields keep the text from the previous attempt.
        player.Do("type VCodeInput " + code, "click BtnReg");
        player.ShowUntil("Content: label \"注册成功\"");
        // Yes on the register success alert leads back to the login view, where the new account is
        // used.
        player.Do("click Yes", "type UserInput 13900000003", "type PwdInput abc1234", "click LoginBtn");
        screen = player.ShowUntil("登录成功!");
        Assert.Contains("[ViewHome(Clone)]", screen);
        Assert.DoesNotContain("[ViewRegister", screen);
    }

    [Fact]
    public void ForgotPasswordSetsANewPasswordByAForgetCode()
    {
        server.CreateAccount("13900000004", "abc1234");
        PlayerProcess player = Start();
        player.Do("click ForgetPwd", "type MobileInput 1390000000x", "click BtnGetVCode");
        Assert.Contains("Content: label \"手机号码有误，请重新输入\"", player.ShowUntil("[AlertWithoutTitle]"));
        player.Do("click Yes", "type MobileInput 13900000004", "click BtnGetVCode");
        player.ShowUntil("获取成功，系统正在发送验证码，请稍后!");
        player.ShowUntilGone("获取成功");
        // The "forget" purpose asks for the code issued by the forgot-password view.
        string code = server.SmsCode("13900000004", "forget");
        // "xyz" is too short, so the alert comes before the code is checked.
        player.Do("type VCodeInput " + code, "type PasswordInput xyz", "type ComfirmPasswordInput xyz", "click BtnCommit");
        Assert.Contains("Content: label \"密码有误,请重新输入\"", player.ShowUntil("[AlertWithoutTitle]"));
        player.Do("click Yes", "type PasswordInput xyz98765", "type ComfirmPasswordInput xyz98765", "click BtnCommit");
        player.ShowUntil("Content: label \"修改成功\"");
        player.Do("click Yes");
        Assert.DoesNotContain("[ViewForgetPwd", player.ShowUntilGone("[AlertWithoutTitle]"));
        // Calling the server directly confirms the old password now gets code 401.
        Assert.Contains("\"code\":401", server.Call("login", ("mobile", "13900000004"), ("password", "abc1234")));
        player.Do("type UserInput 13900000004", "type PwdInput xyz98765", "click LoginBtn");
        Assert.Contains("[ViewHome(Clone)]", player.ShowUntil("登录成功!"));
    }

    [Fact]
    public void UserCenterShowsTheAccountEditsThePasswordAndLogsOut()
    {
        PlayerProcess first = LoggedIn("13900000005", "abc1234");
        first.Do("click BtnUserCenter");
        string screen = first.ShowUntil("[ViewUserCenter(Clone)]");
        Assert.Contains("MobileLabel: label \"13900000005\"", screen);
        Assert.Contains("VersionLabel: label \"v 1.0.0\"", screen);
        // "new1234!" is refused for its symbol, not its length.
        first.Do("click EditPwdContainer", "type PasswordInput new1234!", "type ComfirmPasswordInput new1234!", "click BtnCommit");
        Assert.Contains("Content: label \"密码有误,请重新输入\"", first.ShowUntil("[AlertWithoutTitle]"));
        first.Do("click Yes");
        // Two changes in a row: the restart below must use the last one, "new67890".
        foreach (string password in new[] { "new12345", "new67890" })
        {
            first.Do("click EditPwdContainer", "type PasswordInput " + password, "type ComfirmPasswordInput " + password, "click BtnCommit");
            Assert.DoesNotContain("[ViewEditPwd", first.ShowUntil("Content: label \"修改完成！\""));
            // The toast must be gone before the next round, or ShowUntil would match the old toast
            // at once.
            first.ShowUntilGone("修改完成！");
        }
        first.Quit();

        // The next start logs in with the last password by itself.
        int from = server.LineCount;
        PlayerProcess second = Start(first.DataDir);
        second.ShowUntil("[ViewHome(Clone)]");
        server.WaitForLine(l => l.EndsWith("/api/login -> 200"), from);
        // No 401 anywhere in the server log shows the restart never tried an older saved password.
        Assert.DoesNotContain("/api/login -> 401", server.Output);
        second.Do("click BtnUserCenter", "click BtnLogout");
        screen = second.ShowUntil("[ViewLogin(Clone)]");
        Assert.DoesNotContain("[ViewHome", screen);
        Assert.DoesNotContain("[ViewUserCenter", screen);
        second.Quit();

        // After the logout the next start asks for a login again.
        screen = Start(first.DataDir).ShowUntil("[ViewLogin(Clone)]");
        // Logging out cleared the saved login, so this start stops at the login view.
        Assert.DoesNotContain("[ViewHome", screen);
    }

    [Fact]
    public void EditingThePasswordOnceItChangedElsewhereToastsThatItFailed()
    {
        PlayerProcess player = LoggedIn("13900000008", "abc1234");
        // The password is changed on the server with a forget code, leaving the Player's saved
        // password stale.
        server.Call("get_identifying_code", ("mobile", "13900000008"), ("type", "forget"));
        server.Call("edit_user_password", ("mobile", "13900000008"), ("password", "elsewhere1"), ("vcode", server.SmsCode("13900000008", "forget")));
        player.Do("click BtnUserCenter", "click EditPwdContainer", "type PasswordInput new12345", "type ComfirmPasswordInput new12345", "click BtnCommit");
        // The failed edit leaves the edit view open.
        Assert.Contains("[ViewEditPwd(Clone)]", player.ShowUntil("Content: label \"修改失败！\""));
    }

    [Fact]
    public void StartWithASavedLoginThatNoLongerWorksAlertsAndOpensTheLoginView()
    {
        PlayerProcess first = LoggedIn("13900000007", "abc1234");
        first.Quit();
        server.Call("get_identifying_code", ("mobile", "13900000007"), ("type", "forget"));
        server.Call("edit_user_password", ("mobile", "13900000007"), ("password", "elsewhere1"), ("vcode", server.SmsCode("13900000007", "forget")));
        PlayerProcess second = Start(first.DataDir);
        // A stale saved login gives this alert at start instead of opening home.
        Assert.Contains("Content: label \"没有企业信息\"", second.ShowUntil("[AlertWithoutTitle]"));
        second.Do("click Yes");
        Assert.DoesNotContain("[ViewHome", second.ShowUntil("[ViewLogin(Clone)]"));
    }

    [Fact]
    public void CheckVersionOffersANewerBuildForcesAForcedOneAndSaysNothingOtherwise()
    {
        PlayerProcess player = LoggedIn("13900000006", "abc1234");
        player.Do("click BtnUserCenter");
        player.ShowUntil("[ViewUserCenter(Clone)]");

        Update(server, 101, 0);
        player.Do("click VersionContainer");
        string screen = player.ShowUntil("[Confirm]");
        Assert.Contains("Title: label \"发现新版本\"", screen);
        // The dump escapes line ends as \n: a heading, a blank line, the description indented six
        // spaces, then two more line ends.
        Assert.Contains("Content: label \"更新信息:\\n\\n      修复问题\\n\\n\"", screen);
        Assert.Contains("Yes: label \"立即更新\"", screen);
        Assert.Contains("No: label \"下次再说\"", screen);
        Assert.DoesNotContain("[Loading]", screen);
        player.Do("click No");

        // A forced update shows an Alert instead of a Confirm, with no way to decline.
        Update(server, 101, 1);
        player.Do("click VersionContainer");
        screen = player.ShowUntil("[Alert]");
        Assert.Contains("Title: label \"发现新版本\"", screen);
        Assert.DoesNotContain("No:", screen);
        player.Do("click Yes");
        // player.WaitForLine reads the Player's own output, where opening a URL is logged with the
        // url from update_client.json.
        player.WaitForLine(l => l == "OpenURL " + server.BaseUrl + "/files/download/");

        // Build 100 is not newer even when forced, and status 0 means no update even for 101:
        // neither shows a dialog.
        foreach (var (build, status) in new[] { (100, 1), (101, 0) })
        {
            Update(server, build, 1, status);
            int from = server.LineCount;
            player.Do("click VersionContainer");
            // Waiting for the server's answer first keeps the screen check from running before the
            // Player has the reply.
            server.WaitForLine(l => l.Contains("/api/update_client -> 200"), from);
            screen = player.ShowUntilGone("[Loading]");
            Assert.DoesNotContain("[Alert", screen);
            Assert.DoesNotContain("[Confirm", screen);
        }
    }

    [Fact]
    public void TheUserAgreementLinkOpensTheSettingsUrl()
    {
        PlayerProcess player = Start();
        player.Do("click RegUser", "click UserAgreement");
        player.WaitForLine(l => l == "OpenURL " + server.BaseUrl + "/agreement");
    }

    [Fact]
    public void TheUpdateCheckAlsoRunsAtStart()
    {
        // The update file is written before the Player starts so its check at start sees it, over
        // the login view.
        Update(server, 101, 0);
        PlayerProcess player = Start();
        string screen = player.ShowUntil("[Confirm]");
        Assert.Contains("[ViewLogin(Clone)]", screen);
        Assert.Contains("Title: label \"发现新版本\"", screen);
        player.Do("click Yes");
        player.WaitForLine(l => l == "OpenURL " + server.BaseUrl + "/files/download/");
    }
}
