// Stand-in for ZKTeco's PullSDK (plcommpro.dll) and the InBio/C3 panel behind it, which can't be had here.
// Each panel is kept in memory, keyed by the ipaddress and port that it was connected with, so that a later
// Connect to the same address finds the same data; no network is used. A panel takes one connection at a
// time: Connect fails until the last one is ended with Disconnect. Only the functions that
// ZKInBioConnector calls are exported. One mutex guards everything: the connector's real-time timer
// calls in from another thread.
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <deque>
#include <map>
#include <mutex>
#include <string>
#include <vector>

namespace
{
    typedef std::vector<std::string> Strings;
    typedef std::map<std::string, std::string> Record;
    typedef std::vector<std::pair<std::string, std::string> > Pairs;

    struct TableDef
    {
        Strings columns;
        Strings key;
    };

    struct Panel
    {
        std::map<std::string, std::vector<Record> > tables;
        std::deque<Record> realTimeEvents;
        std::map<std::string, std::string> params;
        bool connected;
    };

    std::mutex panelsLock;
    std::map<std::string, Panel*> panels;

    Strings Split(const std::string& text, const std::string& separator)
    {
        Strings parts;
        size_t start = 0, end;
        while ((end = text.find(separator, start)) != std::string::npos)
        {
            parts.push_back(text.substr(start, end - start));
            start = end + separator.size();
        }
        parts.push_back(text.substr(start));
        return parts;
    }

    std::string Join(const Strings& parts, const char* separator)
    {
        std::string text;
        for (size_t i = 0; i < parts.size(); i++)
        {
            text += (i ? separator : "") + parts[i];
        }
        return text;
    }

    std::map<std::string, TableDef> MakeTables()
    {
        std::map<std::string, TableDef> tables;
        tables["user"] = TableDef{ { "CardNo", "Pin", "Password", "Group", "StartTime", "EndTime", "SuperAuthorize" }, { "Pin" } };
        tables["userauthorize"] = TableDef{ { "Pin", "AuthorizeTimezoneId", "AuthorizeDoorId" }, { "Pin", "AuthorizeDoorId" } };
        tables["templatev10"] = TableDef{ { "Size", "UID", "Pin", "FingerID", "Valid", "Template", "Resverd", "EndTag" }, { "Pin", "FingerID" } };
        TableDef timezone{ { "TimezoneId" }, { "TimezoneId" } };
        const char* days[] = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Hol1", "Hol2", "Hol3" };
        for (const char* day : days)
        {
            for (int i = 1; i <= 3; i++)
            {
                timezone.columns.push_back(std::string(day) + "Time" + std::to_string(i));
            }
        }
        tables["timezone"] = timezone;
        tables["holiday"] = TableDef{ { "Holiday", "HolidayType", "Loop" }, { "Holiday" } };
        tables["transaction"] = TableDef{ { "Cardno", "Pin", "Verified", "DoorID", "EventType", "InOutState", "Time_second" }, {} };
        tables["firstcard"] = TableDef{ { "Pin", "DoorID", "TimezoneID" }, { "Pin", "DoorID" } };
        tables["multimcard"] = TableDef{ { "Index", "DoorId", "Group1", "Group2", "Group3", "Group4", "Group5" }, { "Index" } };
        tables["inoutfun"] = TableDef{ { "Index", "EventType", "InAddr", "OutType", "OutAddr", "OutTime", "Reserved" }, { "Index" } };
        return tables;
    }

    const std::map<std::string, TableDef>& Tables()
    {
        static const std::map<std::string, TableDef> tables = MakeTables();
        return tables;
    }

    const TableDef* FindTable(const char* name)
    {
        std::map<std::string, TableDef>::const_iterator table = Tables().find(name ? name : "");
        return table == Tables().end() ? NULL : &table->second;
    }

    bool HasColumn(const TableDef& table, const std::string& field)
    {
        for (const std::string& column : table.columns)
        {
            if (column == field)
            {
                return true;
            }
        }
        return false;
    }

    // "Field=Value" pairs separated by separator, split at the first "="; empty pairs are skipped.
    // False when a pair has no "=" or names a field that the table lacks.
    bool ParsePairs(const std::string& text, const std::string& separator, const TableDef* table, Pairs& pairs)
    {
        for (const std::string& pair : Split(text, separator))
        {
            if (pair.empty())
            {
                continue;
            }
            size_t equals = pair.find('=');
            if (equals == std::string::npos || (table && !HasColumn(*table, pair.substr(0, equals))))
            {
                return false;
            }
            pairs.push_back(std::make_pair(pair.substr(0, equals), pair.substr(equals + 1)));
        }
        return true;
    }

    std::string Value(const Record& record, const std::string& field)
    {
        Record::const_iterator value = record.find(field);
        return value == record.end() ? "0" : value->second;
    }

    bool Matches(const Record& record, const Pairs& conditions)
    {
        for (const std::pair<std::string, std::string>& condition : conditions)
        {
            if (Value(record, condition.first) != condition.second)
            {
                return false;
            }
        }
        return true;
    }

    // The time encoding of Time_second, as SetDeviceTime writes it
    std::string DecodeTime(long t)
    {
        char text[32];
        int second = t % 60; t /= 60;
        int minute = t % 60; t /= 60;
        int hour = t % 24; t /= 24;
        int day = t % 31 + 1; t /= 31;
        int month = t % 12 + 1; t /= 12;
        snprintf(text, sizeof(text), "%04ld-%02d-%02d %02d:%02d:%02d", t + 2000, month, day, hour, minute, second);
        return text;
    }
}

extern "C"
{
    void* Connect(const char* parameters)
    {
        Pairs pairs;
        ParsePairs(parameters ? parameters : "", ",", NULL, pairs);
        std::map<std::string, std::string> settings(pairs.begin(), pairs.end());
        if (settings["protocol"] != "TCP" || settings["ipaddress"].empty())
        {
            return NULL;
        }
        std::lock_guard<std::mutex> guard(panelsLock);
        Panel*& panel = panels[settings["ipaddress"] + ":" + settings["port"]];
        if (!panel)
        {
            panel = new Panel();
        }
        if (panel->connected)
        {
            return NULL;
        }
        panel->connected = true;
        return panel;
    }

    void Disconnect(void* h)
    {
        std::lock_guard<std::mutex> guard(panelsLock);
        if (h)
        {
            static_cast<Panel*>(h)->connected = false;
        }
    }

    int SetDeviceData(void* h, const char* tablename, const char* data, const char* options)
    {
        const TableDef* table = FindTable(tablename);
        if (!h || !table)
        {
            return -1;
        }
        std::vector<Pairs> records;
        for (const std::string& line : Split(data ? data : "", "\r\n"))
        {
            records.push_back(Pairs());
            if (!ParsePairs(line, "\t", table, records.back()))
            {
                return -2;
            }
        }
        std::lock_guard<std::mutex> guard(panelsLock);
        Panel* panel = static_cast<Panel*>(h);
        std::vector<Record>& stored = panel->tables[tablename];
        for (const Pairs& pairs : records)
        {
            if (pairs.empty())
            {
                continue;
            }
            Record record(pairs.begin(), pairs.end());
            Pairs key;
            for (const std::string& field : table->key)
            {
                key.push_back(std::make_pair(field, Value(record, field)));
            }
            Record* target = NULL;
            for (size_t i = 0; !key.empty() && i < stored.size() && !target; i++)
            {
                target = Matches(stored[i], key) ? &stored[i] : NULL;
            }
            if (!target)
            {
                stored.push_back(Record());
                target = &stored.back();
                if (std::string(tablename) == "transaction")
                {
                    panel->realTimeEvents.push_back(record);
                }
            }
            for (const std::pair<std::string, std::string>& field : pairs)
            {
                (*target)[field.first] = field.second;
            }
        }
        return 0;
    }

    int GetDeviceData(void* h, char* buffer, int buffersize, const char* tablename, const char* filename, const char* filter, const char* options)
    {
        const TableDef* table = FindTable(tablename);
        if (!h || !table || !buffer)
        {
            return -1;
        }
        std::string fieldList = filename ? filename : "";
        Strings fields = fieldList.empty() || fieldList == "*" ? table->columns : Split(fieldList, "\t");
        Pairs conditions;
        if (!ParsePairs(filter ? filter : "", "\t", table, conditions))
        {
            return -2;
        }
        for (const std::string& field : fields)
        {
            if (!HasColumn(*table, field))
            {
                return -2;
            }
        }
        std::lock_guard<std::mutex> guard(panelsLock);
        std::string text = Join(fields, ",") + "\r\n";
        int count = 0;
        for (const Record& record : static_cast<Panel*>(h)->tables[tablename])
        {
            if (Matches(record, conditions))
            {
                Strings values;
                for (const std::string& field : fields)
                {
                    values.push_back(Value(record, field));
                }
                text += Join(values, ",") + "\r\n";
                count++;
            }
        }
        if (text.size() + 1 > (size_t)buffersize)
        {
            return -3;
        }
        memcpy(buffer, text.c_str(), text.size() + 1);
        return count;
    }

    int DeleteDeviceData(void* h, const char* tablename, const char* data, const char* options)
    {
        const TableDef* table = FindTable(tablename);
        if (!h || !table)
        {
            return -1;
        }
        std::string text = data ? data : "";
        bool all = text.empty() || text == "*";
        std::vector<Pairs> conditions;
        for (const std::string& line : Split(all ? "" : text, "\r\n"))
        {
            Pairs pairs;
            if (!ParsePairs(line, "\t", table, pairs))
            {
                return -2;
            }
            if (!pairs.empty())
            {
                conditions.push_back(pairs);
            }
        }
        std::lock_guard<std::mutex> guard(panelsLock);
        std::vector<Record>& stored = static_cast<Panel*>(h)->tables[tablename];
        if (all)
        {
            stored.clear();
            return 0;
        }
        std::vector<Record> kept;
        for (const Record& record : stored)
        {
            bool matched = false;
            for (const Pairs& condition : conditions)
            {
                matched = matched || Matches(record, condition);
            }
            if (!matched)
            {
                kept.push_back(record);
            }
        }
        stored.swap(kept);
        return 0;
    }

    int GetRTLog(void* h, char* buffer, int buffersize)
    {
        if (!h || !buffer || buffersize < 1)
        {
            return -1;
        }
        std::lock_guard<std::mutex> guard(panelsLock);
        std::deque<Record>& events = static_cast<Panel*>(h)->realTimeEvents;
        std::string text;
        int count = 0;
        while (!events.empty())
        {
            const Record& e = events.front();
            std::string line = DecodeTime(atol(Value(e, "Time_second").c_str())) + "," + Value(e, "Pin") + "," + Value(e, "Cardno") + ","
                + Value(e, "DoorID") + "," + Value(e, "EventType") + "," + Value(e, "InOutState") + "," + Value(e, "Verified") + "\r\n";
            if (text.size() + line.size() + 1 > (size_t)buffersize)
            {
                break;
            }
            text += line;
            events.pop_front();
            count++;
        }
        memcpy(buffer, text.c_str(), text.size() + 1);
        return count;
    }

    int ControlDevice(void* h, int operationid, int param1, int param2, int param3, int param4, const char* options)
    {
        if (!h)
        {
            return -1;
        }
        if ((operationid == 1 && param1 >= 1 && param1 <= 4) || operationid == 3)
        {
            return 0;
        }
        return -2;
    }

    int SetDeviceParam(void* h, const char* itemvalues)
    {
        Pairs pairs;
        if (!h || !ParsePairs(itemvalues ? itemvalues : "", ",", NULL, pairs))
        {
            return -1;
        }
        std::lock_guard<std::mutex> guard(panelsLock);
        for (const std::pair<std::string, std::string>& pair : pairs)
        {
            static_cast<Panel*>(h)->params[pair.first] = pair.second;
        }
        return 0;
    }
}
