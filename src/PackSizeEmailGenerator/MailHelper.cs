/*
 * Sorts parsed size lines into groups by matching each line's text against the prefix patterns. It
 * then renders each non-empty group as an HTML table from the table and row templates, under a
 * bold heading with the patch name. GenerateLists does the grouping and hands the groups to
 * GenerateMailBody, which returns the HTML fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace PackSizeEmailGenerator
{
    class MailHelper
    {
        internal string GenerateLists(string patchname,List<DataBlock> inputBlocks)
        {
            Dictionary<string, List<DataBlock>> blockresults = new Dictionary<string, List<DataBlock>>();

            foreach (string prefix in Globals.prefixes.Keys)
            { 
                blockresults.Add(prefix, new List<DataBlock>());
            }
            // Catch-all bucket for lines that no pattern matches; Add throws if a prefix key is
            // also literally other.
            blockresults.Add("other", new List<DataBlock>());

            foreach(var input in inputBlocks)
            {
                bool needsInsertion = false;

                foreach (var prefix in Globals.prefixes.Keys)
                {
                    // Keys are regular expressions, and a line is added to every group whose
                    // pattern it matches, not just the first.
                    if (Regex.Match(input.data, prefix).Success)
                    {
                        needsInsertion = true;
                        blockresults[prefix].Add(input);
                    }
                }

                if( !needsInsertion )
                {
                    blockresults["other"].Add(input);
                }
            }

            return GenerateMailBody(patchname, blockresults);
        }

        internal string GenerateMailBody(string patchname, Dictionary<string,List<DataBlock>> togenerate)
        {
            string returnstring = "<p><b>" + patchname + "</b></p><br/>";

            foreach (var key in togenerate.Keys)
            {
                if (togenerate[key].Count > 0)
                {
                    // Templates are reread from disk for each non-empty group.
                    string tabledata = File.ReadAllText(Globals.tableTemplateLocation);
                    string rowtemplate = File.ReadAllText(Globals.rowTemplateLocation);
                    string rows = "";

                    // Sorts largest first: sizes 10, 300 and 25 come out as 300, 25, 10.
                    // long.Parse throws if a size is not an integer.
                    var temp = togenerate[key].OrderBy(x => long.Parse(x.size)).ToList();
                    temp.Reverse();

                    foreach (var result in temp)
                    {
                        rows += rowtemplate.Replace("[data]",result.data).Replace("[value]",result.size);
                    }

                    string title = "";

                    if (key == "other")
                    {
                        title = "Other";
                    }
                    else
                    {
                        title = Globals.prefixes[key];
                    }

                    tabledata = tabledata.Replace("[title]", title).Replace("[rows]", rows) + "<br/>";
                    returnstring += tabledata;
                }
            }

            return returnstring;
        }
      
    }
}
