using System.Collections.Generic;
using System.IO;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Pre-processes document data.
	/// </summary>
	/// <remarks>Pre-process capable providers can handle various protocols and content-types.</remarks>
	public interface IDocumentPreprocessor : IPlugIn
	{
		/// <summary>
		/// Get a value indicating whether background threading is supported.
		/// Methods ThreadBind/PreprocessFile are called in another thread context.
		/// If false is returned, the current thread is unchanged and the raw filename is submitted.
		/// </summary>
		bool SupportsBackgroundThread { get; }

		/// <summary>
		/// Called in background thread context before using the instance.
		/// </summary>
		void ThreadBind();

		/// <summary>
		/// Called in background thread context after using the instance.
		/// </summary>
		void ThreadUnbind();

		/// <summary>	
		/// Check whether the given protocol mime type is handled by this provider.
		/// </summary>
		/// <param name="fileExtension">e.g. '.txt'.</param>
		/// <returns>true - if the content type is handled; false - otherwise</returns>
		bool CanHandleFileExtension(string fileExtension);

		/// <summary>
		/// Check whether the given content is handled by this provider.
		/// </summary>
		/// <param name="fileName">e.g. 'foo.txt'.</param>
		/// <param name="fileContents">The (complete) content of the file to be handled.</param>
		/// <returns>true - if the content type is handled; false - otherwise</returns>
		bool CanHandleFileOnBytes(string fileName, MemoryStream fileContents);

		/// <summary>
		/// Check whether the given file is handled by this provider.
		/// </summary>
		/// <param name="fileInfo">FileInfo locating the file to be handled.</param>
		/// <returns>true - if the content type is handled; false - otherwise</returns>
		bool CanHandleFileOnPath(FileInfo fileInfo);

		/// <summary>
		/// Perform pre-processing for given document contents.
		/// The component is responsible to write the file to disk (target to use has been allocated by draderex already).
		/// </summary>
		/// <param name="fileName">Name of file to preprocess</param>
		/// <param name="fileContents">Raw file contents</param>
		/// <param name="attributes">a generic list of key-value pairs that identifies special document related attributes such as RefIds</param>
		void PreprocessFileOnBytes(ref string fileName, ref MemoryStream fileContents, Dictionary<string, string> attributes);

		/// <summary>
		/// Perform pre-processing for given document contents.
		/// The component is responsible to write the file to disk (target to use has been allocated by draderex already).
		/// </summary>
		/// <param name="fileName">Name of file to preprocess</param>
		/// <param name="fileInfoIn">FileInfo locating the input file</param>
		/// <param name="fileInfoOut">FileInfo precreated locating the output target (already created but empty)</param>
		/// <param name="attributes">a generic list of key-value pairs that identifies special document related attributes such as RefIds</param>
		void PreprocessFileOnPath(ref string fileName, FileInfo fileInfoIn, ref FileInfo fileInfoOut, Dictionary<string, string> attributes);
	}
}
