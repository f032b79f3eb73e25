using Boomlagoon.JSON;

public class Collection
{
    /// <summary>
    /// json must hold "id", "name" and "description"; id is truncated to int. ExpGoal and Time are
    /// not read and stay 0.
    /// </summary>
    public Collection(JSONObject json)
    {
        // set id = json id 
        Id = (int) json["id"].Number;

        // set name = json name 
        Name = json["name"].Str;

        // set description = json description
        Description = json["description"].Str;
    }

    public int Id { get; private set; }

    public string Name { get; private set; }

    public string Description { get; private set; }

    public int ExpGoal { get; private set; }

    public int Time { get; private set; }
}
