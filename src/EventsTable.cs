/*
 * A serializable table row holding an id, a power and a value.
 */
using System;

[Serializable]
public class EventsTable
{
	public int m_ID;
	public int m_Power;
	public int m_Value;
}
