// Stand-in for EventHitBuilder (Google Analytics v4 plugin): builds one event hit.
public class EventHitBuilder
{
	private string category, action, label;
	private long value;

	public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
	public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
	public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }

	public override string ToString()
	{
		return string.Format("category={0} action={1} label={2} value={3}", category, action, label, value);
	}
}
