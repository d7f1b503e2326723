/// <summary>
/// An integer x,y pair that prints as {x,y}.
/// </summary>
public struct IntInt {

	public IntInt(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public override string ToString ()
	{
		return "{" + x.ToString() + "," + y.ToString() + "}";
	}

	public int x, y;

}
