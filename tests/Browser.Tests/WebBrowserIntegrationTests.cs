/*
 * Exercises the WebView2 wrapper that the component manager creates from the test assembly's
 * folder. The tests drive its internal navigation handlers directly and check which events it
 * raises and which navigations it cancels. Proxy settings go through the static OptionsHelper, so
 * each test that uses them sets the URI and user name itself before reading them back. The
 * login-challenge test builds WebView2's event arguments by reflection around a RealProxy that
 * records every property set on it, then calls the wrapper's private handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using ELREVIA.WebBrowserIntegration;
using ELREVIA.WebView2Wrapper;
using Microsoft.Web.WebView2.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace Browser.Tests
{
   /// <summary>The engine the browser integration asks for its customization (none here) and temporary folders.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine10
   {
      /// <summary>
      /// Explicit members: the frame and OEM customization read as null, the services and
      /// primary-thread invocation throw NotSupportedException, and event subscriptions are
      /// dropped.
      /// </summary>
      PELTELOR.ElreVia.Core.Views.IFrame IEngine.Frame { get => null; }
      IMessageService IEngine.MessageService { get => throw new NotSupportedException(); }
      IResourceManager IEngine.ResourceManager { get => throw new NotSupportedException(); }
      event EngineStateHandler IEngine.UIReady { add { } remove { } }
      IOEMCustomization IEngine3.OEMCustomization { get => null; }
      event ExitingEventHandler IEngine3.Exiting { add { } remove { } }
      object IEngine3.InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) { throw new NotSupportedException(); }
   }

   /// <summary>A login challenge as the browser raises it from the given server; it keeps the credentials answered.</summary>
   public class TestAuthenticationChallenge : RealProxy, IRemotingTypeInfo
   {
      /// <summary>
      /// Every value set through the proxy lands here under its property name, so tests can read
      /// what the wrapper answered.
      /// </summary>
      public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

      /// <summary>
      /// RealProxy needs a MarshalByRefObject base type to build a transparent proxy; the challenge
      /// URI is recorded under the key uri.
      /// </summary>
      public TestAuthenticationChallenge(string uri) : base(typeof(MarshalByRefObject)) { Values["uri"] = uri; }

      public string TypeName { get; set; }

      /// <summary>
      /// Answering true for every type lets the transparent proxy be cast to whatever challenge
      /// interface the event arguments expect.
      /// </summary>
      public bool CanCastTo(Type fromType, object o) => true;

      public override IMessage Invoke(IMessage msg)
      {
         var call = (IMethodCallMessage)msg;
         object result = null;
         // The response getter returns the proxy itself, so credentials written to the response
         // end in the same Values. A setter such as set_UserName stores its argument under
         // UserName by dropping the four-character prefix. Any other call looks up its name minus
         // the first four characters and returns null when the key is absent.
         if (call.MethodName == "get_Response")
            result = GetTransparentProxy();
         else if (call.MethodName.StartsWith("set_"))
            Values[call.MethodName.Substring(4)] = call.InArgs[0];
         else
            Values.TryGetValue(call.MethodName.Substring(4), out result);
         // No out arguments are returned, and the call context is passed back unchanged.
         return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
      }
   }

   /// <summary>
   /// The host creates the browser wrapper (WebView2, which Mono cannot show): its navigation
   /// requests are checked and handed on, failed loads turn to the error page, and the proxy
   /// credentials are kept encrypted in the options and answer the proxy's login challenge alone.
   /// </summary>
   public class WebBrowserIntegrationTests
   {
      private static readonly Guid WebView2WrapperTypeGuid = new Guid("{40F797E6-7C26-4C30-B0B4-3AD538FBEDD8}");

      static WebBrowserIntegrationTests()
      {
         // Runs before any test creates a component: the root is the folder holding the test
         // assembly, and plug-ins are searched there too, so the wrapper component is found beside
         // the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(WebBrowserIntegrationTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Fails the test unless the component created for this GUID is exactly WebView2Wrapper.
      /// </summary>
      private static WebView2Wrapper CreateWrapper() => Assert.IsType<WebView2Wrapper>(ComponentManager.Singleton.CreateInstance(WebView2WrapperTypeGuid));

      [Fact]
      public void TheHostCreatesTheWrapperWhichHandsOnAllowedNavigationsOnly()
      {
         var wrapper = CreateWrapper();
         Assert.IsAssignableFrom<IWebView2Wrapper>(wrapper);
         var handedOn = new List<string>();
         // Each navigation handed on is recorded with a by user suffix when user-initiated, so the
         // expected list also checks that this flag passes through.
         wrapper.NavigationStarting += (sender, e) => handedOn.Add(e.Uri + (e.IsUserInitiated ? " by user" : string.Empty));

         var local = new WebView2WrapperNavigationStartingEventArgs { Uri = "http://localhost:8080/start.html", IsUserInitiated = true };
         wrapper.Internal_NavigationStarting(wrapper, local);
         var foreign = new WebView2WrapperNavigationStartingEventArgs { Uri = "https://www.example.org/" };
         wrapper.Internal_NavigationStarting(wrapper, foreign);
         var malformed = new WebView2WrapperNavigationStartingEventArgs { Uri = "not a url" };
         wrapper.Internal_NavigationStarting(wrapper, malformed);

         // Only the localhost URL reaches subscribers; the foreign host and the unparsable string
         // are both canceled instead of being handed on.
         Assert.Equal(new[] { "http://localhost:8080/start.html by user" }, handedOn);
         Assert.False(local.Cancel);
         Assert.True(foreign.Cancel);
         Assert.True(malformed.Cancel);
      }

      [Fact]
      public void AFailedLoadTurnsToTheErrorPageWhileACanceledOneCounts()
      {
         var wrapper = CreateWrapper();
         var completed = new List<WebView2WrapperWebErrorStatus>();
         wrapper.NavigationCompleted += (sender, e) => completed.Add(e.WebErrorStatus);
         // The error page is a format string with a slot for the failure detail.
         Assert.Contains("{0}", wrapper.PageLoadErrorHtml);

         wrapper.Internal_NavigationStarting(wrapper, new WebView2WrapperNavigationStartingEventArgs { Uri = "http://localhost/missing" });
         // A connection failure is absorbed: the load is marked failed, the error page starts
         // loading, and NavigationCompleted is not raised.
         wrapper.Internal_NavigationCompleted(wrapper, new WebView2WrapperNavigationCompletedEventArgs { WebErrorStatus = WebView2WrapperWebErrorStatus.CannotConnect, HttpStatusCode = 404, NavigationId = 7 });
         Assert.False(wrapper._pageLoadSuccess);
         Assert.True(wrapper._loadingErrorHtml);
         Assert.Empty(completed);

         wrapper.Internal_NavigationStarting(wrapper, new WebView2WrapperNavigationStartingEventArgs { Uri = "http://localhost/slow" });
         // A canceled navigation counts as success: both flags reset, and subscribers get exactly
         // one completion carrying OperationCanceled.
         wrapper.Internal_NavigationCompleted(wrapper, new WebView2WrapperNavigationCompletedEventArgs { WebErrorStatus = WebView2WrapperWebErrorStatus.OperationCanceled });
         Assert.True(wrapper._pageLoadSuccess);
         Assert.False(wrapper._loadingErrorHtml);
         Assert.Equal(WebView2WrapperWebErrorStatus.OperationCanceled, Assert.Single(completed));
      }

      [Fact]
      public void ProxyCredentialsAreStoredEncryptedAndProxyUseFollowsTheStoredUri()
      {
         // OptionsHelper holds static state shared by all tests, so each proxy test sets the
         // values it asserts on; storing a URI turns proxy use on.
         OptionsHelper.ProxyUri = "http://localhost:3128";
         OptionsHelper.ProxyUsername = "operator";
         OptionsHelper.ProxyPassword = string.Empty;

         Assert.True(OptionsHelper.UseProxySettings);
         // The getters decrypt, so the user name and the empty password read back as written.
         Assert.Equal("operator", OptionsHelper.ProxyUsername);
         Assert.Equal(string.Empty, OptionsHelper.ProxyPassword);
         // The raw option value read under its key shows that the stored user name is neither
         // plain text nor empty.
         var key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.AbstractInstance).CreateSubKey("{43A005DA-6767-4f31-A2AA-9F3ED00E9D8C}");
         var stored = (string)key["{F30128CE-B9B4-49F4-B1E0-B97DBC6684F8}"];
         Assert.NotEqual("operator", stored);
         Assert.NotEmpty(stored);

         // Proxy use can be switched off while a URI remains stored.
         OptionsHelper.UseProxySettings = false;
         Assert.False(OptionsHelper.UseProxySettings);
      }

      [Fact]
      public void OnlyTheProxysOwnLoginChallengeGetsTheProxyCredentials()
      {
         OptionsHelper.ProxyUri = "http://proxy.local:3128";
         OptionsHelper.ProxyUsername = "operator";
         var wrapper = CreateWrapper();
         // The handler is private, so it is fetched by reflection and called with a null sender.
         var handler = typeof(WebView2Wrapper).GetMethod("CoreWebView2_BasicAuthenticationRequested", BindingFlags.Instance | BindingFlags.NonPublic);
         var fromProxy = new TestAuthenticationChallenge("http://proxy.local:3128");
         var fromSite = new TestAuthenticationChallenge("https://www.example.org/login");
         foreach (var challenge in new[] { fromProxy, fromSite })
         {
            // The event arguments have no public constructor; the nonpublic one wraps the
            // transparent proxy, which CanCastTo lets pass as the native challenge.
            var args = Activator.CreateInstance(typeof(CoreWebView2BasicAuthenticationRequestedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { challenge.GetTransparentProxy() }, null);
            handler.Invoke(wrapper, new[] { null, args });
         }

         // Only the challenge whose URI matches the stored proxy gets the user name; the site's
         // challenge has neither a user name nor a password set.
         Assert.Equal("operator", fromProxy.Values["UserName"]);
         Assert.False(fromSite.Values.ContainsKey("UserName"));
         Assert.False(fromSite.Values.ContainsKey("Password"));
      }
   }
}
