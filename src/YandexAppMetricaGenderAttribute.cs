/// <summary>
/// Builds user profile updates for the "gender" attribute: WithValue sends the enum name as text,
/// such as "FEMALE", under "withValue", and WithValueReset sends no arguments under
/// "withValueReset".
/// </summary>
public class YandexAppMetricaGenderAttribute {
    public enum Gender
    {
        MALE,
        FEMALE,
        OTHER
    }

    public YandexAppMetricaUserProfileUpdate WithValue(Gender value) {
        return new YandexAppMetricaUserProfileUpdate(AttributeName, "withValue", null, new object[] {value.ToString()});
    }

    public YandexAppMetricaUserProfileUpdate WithValueReset() {
        return new YandexAppMetricaUserProfileUpdate(AttributeName, "withValueReset", null, new object[0]);
    }

    private const string AttributeName = "gender";
}
