/*
 * Builds one HTML email summarising sizes from text listings named on the command line, and opens
 * it as an Outlook draft. Globals holds the template and prefix file paths and the prefix map,
 * which Main loads first and MailHelper reads later. Main parses each existing listing with a
 * two-state line parser and collects its lines into DataBlocks. It appends the HTML that
 * MailHelper returns to one body and passes that body to GenerateMail at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Office.Interop.Outlook;

namespace PackSizeEmailGenerator
{
    static class Globals
    {
        /// <summary>
        /// All file locations are built from the directory in this environment variable.
        /// </summary>
        static internal string toolsBase = Environment.GetEnvironmentVariable("RS_TOOLSROOT");
        static internal string prefixLocation = Path.Combine(toolsBase, "script/util/BuildDept/GTA5_PackSizeEmailer/prefixes.txt");
        static internal string tableTemplateLocation = Path.Combine(toolsBase, "script/util/BuildDept/GTA5_PackSizeEmailer/tabletemplate.html");
        static internal string rowTemplateLocation = Path.Combine(toolsBase, "script/util/BuildDept/GTA5_PackSizeEmailer/rowtemplate.html");
        static internal int NumberOfPrefixes { get; set; }
        static internal Dictionary<string, string> prefixes { get; set; }
    }

    class Program
    {
        static void Main(string[] args)
        {
            // Without the prefix file nothing is parsed and no mail is opened.
            if (File.Exists(Globals.prefixLocation))
            {
                Globals.prefixes = Prefixgeneration.GeneratePrefixes(Globals.prefixLocation);
                string finalmail = "";

                foreach (var file in args)
                {
                    MailHelper helper = new MailHelper();
                
                    // Arguments that are not existing files are skipped without any message.
                    if(File.Exists(file))
                    {
                        WriteMessage(String.Format("Checking file {0}", file));

                        List<DataBlock> blocks = new List<DataBlock>();
                        var lines = File.ReadAllLines(file);
                        currentstate currentState = currentstate.PreFileBlock;
                        string name = "";
 
                        foreach (var line in lines)
                        {
                            switch(currentState)
                            {
                                case currentstate.PreFileBlock:
                                    {
                                        // The files header, matched after trimming and
                                        // case-insensitively, switches parsing to the entry lines
                                        // that follow.
                                        if(line.Trim().ToLower().StartsWith("# files"))
                                        {
                                            currentState = currentstate.FileBlock;
                                        }

                                        // Only the first name line before the header is kept,
                                        // because name stops being empty once it is set.
                                        if( line.Trim().ToLower().StartsWith("name:") && name == "")
                                        {
                                            name = line.Replace("Name:",String.Empty).Trim();
                                        }
                                    }
                                break;

                                case currentstate.FileBlock:
                                    {
                                        DataBlock block = new DataBlock();
                                        if (!String.IsNullOrWhiteSpace(line))
                                        { 
                                            // An entry line must hold exactly one text part before
                                            // Size: and one after. For example, 'a.rpf Size: 1024'
                                            // gives data a.rpf and size 1024, while a missing or
                                            // repeated marker logs an error and drops the line.
                                            var split = line.Split(new string[] { "Size:" }, StringSplitOptions.RemoveEmptyEntries);

                                            if (split.Length != 2)
                                            {
                                                WriteError(String.Format("Line {0} does not have size component", Array.IndexOf(lines, line).ToString()));
                                            }
                                            else
                                            {
                                                block.data = split[0].Trim();
                                                block.size = split[1].Trim();
                                                blocks.Add(block); 
                                            }
                                        }
                                    }
                                break;
                            }
                        }
             
                        //If name has not been set we'll just take a name from the filename
                        if( name == "" )
                        {
                            // Falls back to the last path segment minus _ng.txt, so
                            // C:\logs\patch1_ng.txt names the section patch1.
                            name = file.Split('\\', '/').Last().Replace("_ng.txt",String.Empty);
                        }

                        

                        // Each file adds its own headed section to the single combined body.
                        finalmail += helper.GenerateLists(name,blocks);

                   }
               }
               // Runs even when no argument produced a section, in which case the body is empty.
               GenerateMail(finalmail);
            }
            else
            {
                WriteError(String.Format("File {0} with prefixes missing", Globals.prefixLocation));
            }
        }

        static void WriteError(string input)
        {
            Console.BackgroundColor = ConsoleColor.Black;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(input);
        }

        static void WriteMessage(string input)
        {
            Console.BackgroundColor = ConsoleColor.Black;
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(input);
        }

        static void GenerateMail(string body)
        {
            Microsoft.Office.Interop.Outlook.Application oApp;

            // Creates a mail item through Outlook's COM interface and fills in the recipient,
            // subject and HTML body.
            oApp = new Microsoft.Office.Interop.Outlook.Application();
            var item = (Microsoft.Office.Interop.Outlook.MailItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
            item.To = "test@mail.example";
            item.Subject = "Test";
            item.BodyFormat = OlBodyFormat.olFormatHTML;
            item.HTMLBody = body;


            try
            {
                // Display(false) opens the draft without blocking, so the user sends it. Any
                // failure there is printed, preferring the inner exception.
                item.Display(false);
            }
            catch(System.Exception e)
            {
                Console.WriteLine((e.InnerException ?? e).ToString());
            }
            
        }
    }
}
