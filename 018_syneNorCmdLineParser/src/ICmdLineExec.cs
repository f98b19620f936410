namespace syneNor.CmdLineParser {
    using System.IO;

    /// <summary>
    /// Implement this interface in every command line class you create. 
    /// CmdLineParser executes the class based on the needed command specified by the command line arguments.
    /// </summary>
    public interface ICmdLineExec {
        /// <summary>
        /// Main method of the class. Executed by CmdLineParser depending on the specied commandline arguments.
        /// </summary>
        /// <param name="cmdArgs">CmdLineArgs object. CmdLineParser creates the content.</param>
        /// <returns>Exit code</returns>
        int Exec(CmdLineArgs cmdArgs);


        /// <summary>
        /// This property must return a stream containing the syntax definition file in XML format.
        /// </summary>
        Stream CmdLineConfig{ get;}
    }

}
