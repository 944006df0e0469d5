/*
 * A smoke test for Newtonsoft.Json. It builds a small object, serializes it, logs the JSON and
 * deserializes that JSON back. The test passes only if both the serialize step and the deserialize
 * step finish without throwing.
 */
using UnityEngine;

public class NewtonJsonTest : Test
{
    [System.Serializable]
    public class TestSerializedObject
    {
        public int aInt;
        public string aString;
    }

    /// <summary>
    /// The field holds the serializer's output so the second try block can read what the first one
    /// produced.
    /// </summary>
    private string json;
    private TestSerializedObject testObject;
    
    public override void StartTest()
    {
        TestStarted();

        testObject = new TestSerializedObject();
        testObject.aInt = 13;
        testObject.aString = "test String";

        // Each flag is set only as the last statement of its try block, so an exception in the
        // call or in its logging leaves it false.
        bool serSuccess = false;
        bool desSuccess = false;

        try
        {
            json = Newtonsoft.Json.JsonConvert.SerializeObject(testObject);
            Debug.Log(string.Format("Test {0}: Object was Serialized ==> {1}", this.GetType().Name, json), this);
            serSuccess = true;
        }
        catch(System.Exception exception)
        {
            Debug.LogError(string.Format("Test {0}: Serialization was fialed! Exeption: {1}", this.GetType().Name, exception));
        }

        try
        {
            TestSerializedObject testDeserializedObject = Newtonsoft.Json.JsonConvert.DeserializeObject<TestSerializedObject>(json);
            Debug.Log(string.Format("Test {0}: Object was Deserialized ==> int: {1}, string: {2}", this.GetType().Name, testDeserializedObject.aInt, testDeserializedObject.aString), this);
            // Reaching this line means only that nothing threw; the fields are logged but never
            // compared with 13 or "test String".
            desSuccess = true;
        }
        catch(System.Exception exception)
        {
            Debug.LogError(string.Format("Test {0}: Deserialization was fialed! Exeption: {1}", this.GetType().Name, exception));
        }

        if(serSuccess && desSuccess)
        {
            TestPassed();
        }
        else
        {
            TestFailed();
        }
    }
}
