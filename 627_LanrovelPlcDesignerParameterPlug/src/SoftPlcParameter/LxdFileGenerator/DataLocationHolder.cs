/*
 * Holds a data location: an area number fixed at construction, plus an offset and a variable
 * offset that stay writable.
 */
namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
	internal class DataLocationHolder
	{
		//Properties
		public ushort DataLocationArea { get; private set; }
		public int DataLocationOffset { get; set; }
		public int DataLocationVariableOffset { get; set; }

		//Constructor
		public DataLocationHolder(ushort dataLocationArea, int dataLocationOffset)
		{
			this.DataLocationArea = dataLocationArea;
			this.DataLocationOffset = dataLocationOffset;
		}

		//Methods
		public DataLocationHolder Clone()
		{
			// The variable offset is not a constructor argument, so the initializer copies it;
			// offsets changed on the clone leave this instance unchanged.
			return new DataLocationHolder(this.DataLocationArea, this.DataLocationOffset)
			{
				DataLocationVariableOffset = this.DataLocationVariableOffset
			};
		}
	}
}
