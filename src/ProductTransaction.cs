/// <summary>
/// Records one billing outcome: a product ID, a float time, and whether it was a purchase, a
/// cancellation or a failure.
/// </summary>
public class ProductTransaction {

    public string ProductID { get; set; }
    public float TransactionTime { get; set; }

    public TransactionTypes TransactionType { get; set; }

    public enum TransactionTypes {
        purchase,
        cancelled,
        failed
    }
}
