// Stand-in for Outlook (a host program, not on this machine): only the members the program calls.
// Display shows the mail by printing its To, Subject and HTML body to standard output.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem,
    }

    public enum OlBodyFormat
    {
        olFormatHTML,
    }

    public class Application
    {
        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem();
        }
    }

    public class MailItem
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public string HTMLBody { get; set; }

        /// <summary>
        /// Modal is ignored here. In Outlook, true makes Display wait until the mail window is
        /// closed.
        /// </summary>
        public void Display(bool Modal)
        {
            Console.WriteLine("To: " + To);
            Console.WriteLine("Subject: " + Subject);
            Console.WriteLine(HTMLBody);
        }
    }
}
