namespace Iodd.Abstractions
{
	/// <summary>
	/// One event a device can report: its code, type and texts.
	/// </summary>
	public class Event
	{
		public Event(ushort code, string type, string name, string description)
		{
			Code = code;
			Type = type;
			Name = name;
			Description = description;
		}

		public ushort Code { get; }
		public string Type { get; }
		public string Name { get; }
		public string Description { get; }
	}
}
