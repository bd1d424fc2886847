/*
 * Covers the app before and around the lobby: connecting, the name form's checks, login into the
 * lobby, the outdated-app screen and reconnection after the server drops the link. Most tests
 * start a TestPlayer on the name form. The reconnection tests first answer the lobby list with
 * EmptyList, then use server commands that drop the link, refuse reconnects or accept them, and
 * check the connection-lost panel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// A lobby list response in which every list is empty and no rival search is running.
    /// </summary>
    private const string EmptyList = "{\"myTCon\":[],\"myTNotCon\":[],\"hsTCon\":[],\"hsTNotCon\":[],\"cmCon\":[],\"cmNotCon\":[],\"usersConnectedSerchingRival\":[],\"searchingRival\":false}";

    [Fact]
    public void StartScreenConnectsAndShowsTheNameForm()
    {
        // Output goes to TextWriter.Null, and the "show" command's returned text is checked
        // instead.
        var p = new Player(System.IO.TextWriter.Null);
        Assert.Contains("Conectando con el servidor...", p.Run("show"));
        p.Run("wait 1");
        Assert.Equal("nameFormScene", Application.loadedLevelName);
        Assert.True(TestPlayer.Active("ButtonEnter"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeyOnTheNameFormQuits()
    {
        new TestPlayer().Run("back");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NameFormRefusesEmptyAndLongNamesThenLogsIn()
    {
        var p = new TestPlayer();
        p.Run("click ButtonEnter");
        Assert.True(TestPlayer.Active("TextErrorVacio"));
        // A ten-letter name is refused as too long, which also clears the empty-name error.
        // Nothing is sent.
        p.Run("type InputName abcdefghij");
        p.Run("click ButtonEnter");
        Assert.True(TestPlayer.Active("TextErrorLargo"));
        Assert.False(TestPlayer.Active("TextErrorVacio"));
        Assert.Empty(p.Server.TakeSent());

        p.LogIn();
        Assert.Equal("LobbyNewScene", Application.loadedLevelName);
        Assert.Contains("gamesUserListRequest {\"idRivalGameOut\":\"-1\",\"idGameOut\":\"-1\",\"idUser\":\"1\"}", p.Sent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OutdatedAppOpensTheUpdateScreenAndItsButtonOpensTheStore()
    {
        var p = new TestPlayer();
        string opened = null;
        Engine.OpenURLAction = url => opened = url;
        // The outdated notice is queued before login, so logging in leads to the update screen,
        // and its button opens the URL the server gave. The capturing action is replaced before
        // the assertion.
        p.Run("server outdated http://store.example/app");
        p.LogIn();
        Assert.Equal("UploadVersionScene", Application.loadedLevelName);
        p.Run("click ButtonActualizar");
        Engine.OpenURLAction = url => System.Console.WriteLine("OpenURL " + url);
        Assert.Equal("http://store.example/app", opened);
    }

    [Fact]
    public void DroppedConnectionReconnectsAndRejoinsTheLobby()
    {
        var p = new TestPlayer().LogIn();
        p.Run("server gamesUserListResponse " + EmptyList);
        p.Sent();
        // After a drop, the panel shows. Within four seconds the client reconnects, hides the
        // panel and asks for the lobby list again.
        p.Run("server drop");
        Assert.StartsWith("Se ha perdido la conexión", TestPlayer.Text("TextConectionLost"));
        p.Run("wait 4");
        Assert.False(TestPlayer.Active("panelConectionLost"));
        Assert.Contains(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DropBeforeTheFirstListShowsTheConnectionPanel()
    {
        new TestPlayer().LogIn().Run("server drop");
        Assert.StartsWith("Se ha perdido la conexión", TestPlayer.Text("TextConectionLost"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RefusedReconnectsGiveUpAndTheButtonGrantsOneMoreAttempt()
    {
        var p = new TestPlayer().LogIn();
        p.Run("server gamesUserListResponse " + EmptyList);
        // While the server refuses, reconnects fail. The lost text remains at nine seconds and
        // becomes the give-up text four seconds later.
        p.Run("server refuse");
        p.Run("server drop");
        p.Run("wait 9");
        Assert.StartsWith("Se ha perdido", TestPlayer.Text("TextConectionLost"));
        p.Run("wait 4");
        Assert.StartsWith("Lo sentimos, no podemos reconectar con el servidor.", TestPlayer.Text("TextConectionLost"));
        p.Sent();

        // Once the server accepts, the button makes one more attempt, which reconnects and asks
        // for the lobby list.
        p.Run("server accept");
        p.Run("click ButtonReconectar");
        p.Run("wait 4");
        Assert.False(TestPlayer.Active("panelConectionLost"));
        Assert.Contains(p.Sent(), l => l.StartsWith("gamesUserListRequest"));
    }
}
