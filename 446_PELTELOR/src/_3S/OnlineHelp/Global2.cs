/*
 * Extends the WinForms WebBrowser so the ActiveX control's NewWindow3 and NavigateError
 * notifications reach .NET code as events, and provides a character-level tokenizer that splits an
 * HTML string into text, tag, comment, CDATA, server-side script and error tokens. On the browser
 * side, CreateSink connects a WebBrowserExtendedEvents sink to the control's DWebBrowserEvents2
 * connection point. The sink forwards each call to its ExtendedWebBrowser, which builds an
 * event-args object, raises its event and copies the handler's choices back into the ref
 * parameters. On the lexer side, HtmlLexer reads through one HtmlInput cursor, peeking ahead to
 * pick a token kind and consuming characters as it builds the token. Next returns null when the
 * next character is '\0', which Peek also returns past the end.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Text;

using PELTELOR.OnlineHelp;

namespace _3S.OnlineHelp
{
    #region WebBrowserExtend

    /// <summary>
    /// WebBrowser whose extra COM event sink lives from CreateSink until DetachSink.
    /// </summary>
    internal class ExtendedWebBrowser : WebBrowser
    {
        /// <summary>
        /// Holds the sink object for as long as the connection exists.
        /// </summary>
        private WebBrowserExtendedEvents _events;
        /// <summary>
        /// Represents the live connection; it is set to null after disconnecting so a second
        /// DetachSink does not disconnect again.
        /// </summary>
        private AxHost.ConnectionPointCookie _cookie;

        protected override void CreateSink()
        {
            // The base sink is set up first, so the standard WebBrowser events keep working
            // alongside this extra sink.
            base.CreateSink();

            // Create an instance of the WebBrowserExtendedEvents helper class which implements
            // the DWebBrowserEvents2 interface and connect it to the ActiveX control.
            _events = new WebBrowserExtendedEvents(this);
            // Advises the control's DWebBrowserEvents2 connection point with the helper, so the
            // control calls its NewWindow3 and NavigateError methods.
            _cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, _events, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            // Skips disconnecting when no connection was made or it was already released.
            if (_cookie != null)
            {
                _cookie.Disconnect(); _cookie = null;
            }

            base.DetachSink();
        }

        /// <summary>
        /// With no subscribers, cancel is left as the control passed it. Every handler shares one
        /// args object, so the last Cancel value set wins. The URLs are passed by ref, but only
        /// cancel is written back.
        /// </summary>
        internal void OnNewWindow3(ref bool cancel, ref string contextUrl, ref string url)
        {
            if (NewWindow3 != null)
            {
                WebBrowserNewWindowEventArgs eArgs = new WebBrowserNewWindowEventArgs(contextUrl, url);
                NewWindow3(this, eArgs);
                cancel = eArgs.Cancel;
            }
        }

        /// <summary>
        /// Copies only Url and Cancel back into the ref parameters. Changes a handler makes to
        /// Frame or StatusCode are not returned to the control.
        /// </summary>
        internal void OnNavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel)
        {
            if (NavigateError != null)
            {
                // Passes the incoming cancel value, so handlers see what the control proposed.
                WebBrowserNavigateErrorEventArgs eArgs = new WebBrowserNavigateErrorEventArgs((string)URL, (string)frame, (int)statusCode, cancel);
                NavigateError(this, eArgs);
                URL = eArgs.Url;
                cancel = eArgs.Cancel;
            }
        }

        internal event EventHandler<WebBrowserNewWindowEventArgs> NewWindow3;

        internal event EventHandler<WebBrowserNavigateErrorEventArgs> NavigateError;
    }

    /// <summary>
    /// Read-only URLs for a new-window request; Cancel comes from CancelEventArgs and starts false.
    /// </summary>
    internal class WebBrowserNewWindowEventArgs : CancelEventArgs
    {
        private string _stContextUrl;
        private string _stUrl;

        internal WebBrowserNewWindowEventArgs(string stContextUrl, string stUrl)
        {
            _stContextUrl = stContextUrl; _stUrl = stUrl;
        }

        internal string ContextUrl
        {
            get { return _stContextUrl; }
        }

        internal string Url
        {
            get { return _stUrl; }
        }
    }

    /// <summary>
    /// Mutable arguments for a failed navigation; the raising method reads back only Url and
    /// Cancel.
    /// </summary>
    internal class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        private string _stUrl;
        private string _stFrame;
        private int _nStatusCode;
        private bool _bCancel;

        internal WebBrowserNavigateErrorEventArgs(string stUrl, string stFrame, int nStatusCode, bool bCancel)
        {
            _stUrl = stUrl; _stFrame = stFrame; _nStatusCode = nStatusCode; _bCancel = bCancel;
        }

        internal string Url
        {
            get { return _stUrl; }
            set { _stUrl = value; }
        }

        internal string Frame
        {
            get { return _stFrame; }
            set { _stFrame = value; }
        }

        internal int StatusCode
        {
            get { return _nStatusCode; }
            set { _nStatusCode = value; }
        }

        internal bool Cancel
        {
            get { return _bCancel; }
            set { _bCancel = value; }
        }
    }

    /// <summary>
    /// Sink handed to the COM connection point. StandardOleMarshalObject makes COM use standard
    /// marshaling, so calls arrive on the thread that created the object instead of arbitrary
    /// threads.
    /// </summary>
    internal class WebBrowserExtendedEvents : StandardOleMarshalObject, DWebBrowserEvents2
    {
        private ExtendedWebBrowser _browser;

        internal WebBrowserExtendedEvents(ExtendedWebBrowser browser)
        {
            _browser = browser;
        }

        /// <summary>
        /// Drops pDisp and flags and forwards the remaining ref arguments, so the browser's
        /// decision on cancel flows back to the control.
        /// </summary>
        public void NewWindow3(ref object pDisp, ref bool cancel, ref object flags, ref string urlContext, ref string url)
        {
            _browser.OnNewWindow3(ref cancel, ref urlContext, ref url);
        }

        public void NavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel)
        {
            _browser.OnNavigateError(pDisp, ref URL, ref frame, ref statusCode, ref cancel);
        }
    }
    #endregion

    #region HtmlSearch

    /// <summary>
    /// Forward-only cursor over a string. Peek looks ahead without moving, and Consume advances;
    /// _pos starts at 0.
    /// </summary>
    internal class HtmlInput
    {

        string _st;
        int _pos;

        public HtmlInput(string st)
        {
            if (st == null)
            {
                throw new ArgumentNullException("st");
            }
            _st = st;
        }

        /// <summary>
        /// Returns '\0' past the end instead of throwing. For example, with "ab" at position 1,
        /// Peek(1) checks index 2 &gt;= 2 and yields '\0'.
        /// </summary>
        public char Peek(int offset)
        {
            if (_pos + offset < _st.Length)
            {
                return _st[_pos + offset];
            }
            else
            {
                return '\0';
            }
        }

        /// <summary>
        /// Substring throws if charCount runs past the end. The lexer first peeks each character it
        /// consumes, so it only asks for characters it has seen.
        /// </summary>
        public string Consume(int charCount)
        {
            string result = _st.Substring(_pos, charCount);
            _pos += charCount;
            return result;
        }
    }

    /// <summary>
    /// Immutable pair of raw source text and the token kind chosen for it.
    /// </summary>
    internal class HtmlToken
    {
        public readonly string Text;
        public readonly HtmlTokenType Type;

        public HtmlToken(string text, HtmlTokenType type)
        {
            this.Text = text;
            this.Type = type;
        }
    }

    internal class HtmlLexer
    {
        HtmlInput _input;

        public HtmlLexer(HtmlInput input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            _input = input;
        }

        /// <summary>
        /// Picks a token kind from at most three characters of lookahead. For example, "&lt;!x"
        /// reaches Error(3) and yields "&lt;!x" as one error token, while "&lt;!" at the end yields
        /// Error(2), since only two characters exist.
        /// </summary>
        public HtmlToken Next()
        {
            char c = _input.Peek(0);

            if (c == '<')
            {
                // found some markup

                c = _input.Peek(1);
                if (c == '!')
                {
                    c = _input.Peek(2);
                    if (c == '[')
                    {
                        // CDATA block
                        return CDATA();
                    }
                    else if (c == '-')
                    {
                        // comment block
                        return Comment();
                    }
                    else
                    {
                        // error
                        return Error(c == '\0' ? 2 : 3);
                    }
                }
                else if (c == '?')
                {
                    // possible server side script <?...?>
                    return ServerSideScript();
                }
                else
                {
                    // tag or error
                    return Tag();
                }
            }
            else if (c == '\0')
            {
                // null marks the end of the token stream.
                return null;
            }
            else
            {
                return Text();
            }
        }

        private HtmlToken Error(int charCount)
        {
            return new HtmlToken(_input.Consume(charCount), HtmlTokenType.Error);
        }

        /// <summary>
        /// Called after "&lt;!-" has been seen. A fourth '-' is required; for "&lt;!-x", only
        /// "&lt;!-" becomes an Error token and 'x' is left for the next call.
        /// </summary>
        private HtmlToken Comment()
        {
            StringBuilder result = new StringBuilder();
            result.Append(_input.Consume(3));  // <!-- 

            if (_input.Peek(0) != '-')
            {
                return new HtmlToken(result.ToString(), HtmlTokenType.Error);
            }
            else
            {
                result.Append(_input.Consume(1));
            }

            while (true)
            {
                char c0 = _input.Peek(0);
                char c1 = _input.Peek(1);
                char c2 = _input.Peek(2);

                // The token ends only at "-->", so a lone "--" inside the comment is kept as text.
                if (c0 == '-' && c1 == '-' && c2 == '>')
                {
                    result.Append(_input.Consume(3));
                    return new HtmlToken(result.ToString(), HtmlTokenType.Comment);
                }
                else if (c0 == '\0')
                {
                    // error: end of input
                    return new HtmlToken(result.ToString(), HtmlTokenType.Error);
                }
                else
                {
                    result.Append(_input.Consume(1));
                }
            }
        }

        /// <summary>
        /// Called after "&lt;![". The next six characters must be "CDATA["; otherwise "&lt;!["
        /// alone is returned as an Error token.
        /// </summary>
        private HtmlToken CDATA()
        {
            StringBuilder result = new StringBuilder();
            result.Append(_input.Consume(3));  // <![

            if (_input.Peek(0) != 'C' ||
                _input.Peek(1) != 'D' ||
                _input.Peek(2) != 'A' ||
                _input.Peek(3) != 'T' ||
                _input.Peek(4) != 'A' ||
                _input.Peek(5) != '[')
            {
                return new HtmlToken(result.ToString(), HtmlTokenType.Error);
            }
            else
            {
                result.Append(_input.Consume(6));
            }

            while (true)
            {
                char c0 = _input.Peek(0);
                char c1 = _input.Peek(1);
                char c2 = _input.Peek(2);

                if (c0 == ']' && c1 == ']' && c2 == '>')
                {
                    result.Append(_input.Consume(3));
                    return new HtmlToken(result.ToString(), HtmlTokenType.CDATA);
                }
                else if (c0 == '\0')
                {
                    // error: end of input
                    return new HtmlToken(result.ToString(), HtmlTokenType.Error);
                }
                else
                {
                    result.Append(_input.Consume(1));
                }
            }
        }

        /// <summary>
        /// Scans from '&lt;' to the first '&gt;' that is outside quoted attribute values. For
        /// example, &lt;a title="x&gt;y"&gt; ends at the final '&gt;', not the one inside the
        /// quotes.
        /// </summary>
        private HtmlToken Tag()
        {
            StringBuilder result = new StringBuilder();
            result.Append(_input.Consume(1));  // consume '<'

            bool isCommentTag = false;
            bool inAttributeSingle = false;
            bool inAttributeDouble = false;
            while (true)
            {
                char c0 = _input.Peek(0);
                char c1 = _input.Peek(1);
                char c2 = _input.Peek(2);
                char c3 = _input.Peek(3);

                // End of input inside an open quote returns everything read so far as an Error
                // token.
                if (c0 == '>' && !isCommentTag && !inAttributeSingle && !inAttributeDouble)
                {
                    // done tag
                    result.Append(_input.Consume(1));
                    return new HtmlToken(result.ToString(), HtmlTokenType.Tag);
                }
                else if (c0 == '\0')
                {
                    // error: end of input
                    return new HtmlToken(result.ToString(), HtmlTokenType.Error);
                }

                // Consumed before the checks below, so c0 is always part of the token and the loop
                // moves forward each pass.
                result.Append(_input.Consume(1));

                // Once a "<!--" sequence is seen inside the tag, the flag stops '>' from ending
                // it.
                if (c0 == '<' && c1 == '!' && c2 == '-' && c3 == '-')
                {
                    // probably a comment tag
                    isCommentTag = true;
                    continue;
                }
                else if (c0 == '\\' && c1 != '\0')
                {
                    // consume escaped character
                    result.Append(_input.Consume(1));
                }
                else if (c0 == '\"' && !inAttributeSingle)
                {
                    // A double quote inside single quotes is literal, and the reverse holds below.
                    inAttributeDouble = !inAttributeDouble;
                }
                else if (c0 == '\'')
                {
                    if (!inAttributeDouble)
                    {
                        inAttributeSingle = !inAttributeSingle;
                    }
                }
            }
        }

        /// <summary>
        /// Runs from "&lt;?" to the first "?&gt;", with no quote tracking; an unterminated script
        /// becomes an Error token holding the rest of the input.
        /// </summary>
        private HtmlToken ServerSideScript()
        {
            StringBuilder result = new StringBuilder();
            result.Append(_input.Consume(2));  // consume <?

            while (true)
            {
                char c0 = _input.Peek(0);
                char c1 = _input.Peek(1);

                if (c0 == '?' && c1 == '>')
                {
                    // done script

                    result.Append(_input.Consume(2));
                    return new HtmlToken(result.ToString(), HtmlTokenType.ServerSideScript);
                }
                else if (c0 == '\0')
                {
                    // end of input, error
                    return new HtmlToken(result.ToString(), HtmlTokenType.Error);
                }

                result.Append(_input.Consume(1));
            }
        }

        /// <summary>
        /// Next calls this only when the current character is neither '&lt;' nor '\0', so the token
        /// has at least one character. It stops before '&lt;', leaving the markup for the next
        /// call.
        /// </summary>
        private HtmlToken Text()
        {
            StringBuilder result = new StringBuilder();
            result.Append(_input.Consume(1));  // consume first character
            while (true)
            {
                char c = _input.Peek(0);
                if (c == '<' || c == '\0')
                {
                    return new HtmlToken(result.ToString(), HtmlTokenType.Text);
                }
                result.Append(_input.Consume(1));
            }
        }
    }
    #endregion
}
