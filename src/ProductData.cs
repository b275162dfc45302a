/// <summary>
/// Holds a sent and a returned product ID, with a found, notFound or waitForReturn status.
/// </summary>
public class ProductData {
    public string ProductIDSent { get; set; }
    public string ProductIDReturned { get; set; }

    public FoundTypes FoundType { get; set; }

    public enum FoundTypes {
        found,
        notFound,
        waitForReturn
    }
}
