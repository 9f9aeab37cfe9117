/*
 * Reads a culture name from the command-line arguments into Culture and reports success as a
 * boolean.
 */
using System;

namespace Onboarder
{
    public class CommandLine
    {
        public String Culture = "";

        public CommandLine()
        {
        }

        public Boolean Parse(String[] args)
        {          
            try
            {
                foreach(String arg in args)
                {                 
                    // Any argument containing "/culture:" counts, and the last one wins.
                    // "/culture:fr-FR" gives "fr-FR", and no match leaves Culture empty.
                    if(!String.IsNullOrEmpty(arg) && arg.IndexOf("/culture:",0) != -1)
                        Culture = arg.Replace("/culture:","");
                }               
            }
            catch(Exception ex)
            {
                ex.ToString();
                return false;
            }
      
            return true;
		}
    }
}
