// Stand-in for the JSON and right-to-left text plug-ins, which the app names only in using lines.
// An empty namespace exists only in the assembly that declares it, so this file is compiled into
// the app's assembly.
namespace SimpleJSON { }
namespace RTLTMPro { }
