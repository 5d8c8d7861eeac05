/*
 * Builds five Equipment records, serializes the list to JSON with Json.NET, logs it, then parses
 * that text back into a new list and logs each item's id, name and bonus_stats length. Start runs
 * this once.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class TestJsonNetScript : MonoBehaviour
{
    void Start()
    {
        startTest();
    }

    private void startTest()
    {
        List<Equipment> equipments = new List<Equipment>();

        for (int i = 0; i < 5; i++)
        {
            Equipment eq = new Equipment();
            eq.id = i;
            eq.name = "sword " + i;
            eq.LevelRequired = 0;
            eq.min_damage = 5;
            eq.max_damage = 10;
            eq.type = 1;
            eq.equipment_type = 1005;
            // Sized 7, so a round trip that keeps the array logs 7 per item.
            eq.bonus_stats = new int[7];
            eq.defense_bonus_attributes = new int[3];

            equipments.Add(eq);
        }

        string json = JsonConvert.SerializeObject(equipments);

        print(json);

        List<Equipment> eqs = JsonConvert.DeserializeObject<List<Equipment>>(json);

        for(int i = 0; i < eqs.Count; i++)
        {
            print(eqs[i].id + " - " + eqs[i].name
                + " bonus stats: " + eqs[i].bonus_stats.Length);
        }
    }
}
