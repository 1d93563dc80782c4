namespace net.zaltaro.common
{
	public class HTTPResult
	{
		// The reply body.
		public byte[] Body;
	}
}
