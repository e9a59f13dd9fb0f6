/*
 * Starts the program named on the command line, limited to a processor affinity mask. The mask
 * comes from the first argument, or from a Picker dialog when that argument doesn't parse or no
 * program follows it; in that case every argument belongs to the program. The mask is checked
 * against the processor count, the Service is sent its ignore command, and then the process starts
 * and gets the mask.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ServiceProcess;
using System.Reflection;

namespace ProcessorAffinityManager
{
	public class Shortcut
	{
		public static readonly string ExecutableName = Assembly.GetExecutingAssembly().GetName().Name + ".exe";
		
		[STAThread]
		private static void Main(string[] commandLine)
		{
			//Apparently, applications can't be run directly
			if(commandLine.Length == 0) {
				MessageBox.Show("This shortcut is not meant to be executed directly.", "Invalid Usage", MessageBoxButtons.OK);
				return;
			}
			
			Process process = new Process();
			
			//Get their configuration
			int affinity;
			try {
				affinity = Int32.Parse(commandLine[0]);
				
				process.StartInfo.FileName = commandLine[1];
				process.StartInfo.Arguments = "";
				// Each argument is quoted and followed by a space, so a and b become "a" "b" with
				// a trailing space.
				for(int i = 2; i < commandLine.Length; i++) {
					process.StartInfo.Arguments += "\"" + commandLine[i] + "\" ";
				}
			} catch {
				Picker picker = new Picker();
				if (picker.ShowDialog() == DialogResult.OK) {
					affinity = picker.ProcessorAffinity;

					process.StartInfo.FileName = commandLine[0];
					process.StartInfo.Arguments = "";
					for(int i = 1; i < commandLine.Length; i++) {
						process.StartInfo.Arguments += "\"" + commandLine[i] + "\" ";
					}
				} else {
					return;
				}
			}
			
			//Set the processor affinity
			try {
				int processorCount = Environment.ProcessorCount;
				if(affinity == 0) {
					throw new Exception("Zero was given.  A processor must be selected");
				}
				// Bit i-1 stands for processor i, so with 4 processors a mask of 16 names
				// processor 5 and is rejected.
				for (int i = processorCount + 1; i < 32; i++) {
					if(((1 << (i - 1)) & affinity) != 0) {
						throw new Exception("Processor " + i.ToString() + " is not available");
					}
				}

				try {
					ServiceController controller = new ServiceController(Service.Name);
					// Any failure here is ignored, so a missing or stopped service doesn't block
					// the launch.
					controller.ExecuteCommand(Service.IgnoreNextProcessCommand);
				} catch { }
				
				try {
					process.Start();
					// The mask is applied only after the start, so the process first runs briefly
					// on any processor.
					process.ProcessorAffinity = (IntPtr)affinity;
				} catch(Exception x) {
					MessageBox.Show("There was a proccesor affinity error: " + x.Message + ".  The application did not start, or the affinity was not set.", "Processor Affinity Error", MessageBoxButtons.OK);
				}	
			} catch(Exception x) {
				MessageBox.Show("There was a proccesor affinity error: "+x.Message+".  The application will not start.", "Processor Affinity Error", MessageBoxButtons.OK);
				return;
			}
		}
	}
}
