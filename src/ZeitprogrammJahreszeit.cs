namespace VelraLix.Model
{
	public class ZeitprogrammJahreszeit
	{
		public ZeitprogrammTag[] Tag;

		public ZeitprogrammJahreszeit()
		{
			Tag = new ZeitprogrammTag[7];
			for (int i = 0; i < Tag.Length; i++)
			{
				// Each of the seven slots gets its own instance, so no entry stays null.
				Tag[i] = new ZeitprogrammTag();
			}
		}
	}
}
