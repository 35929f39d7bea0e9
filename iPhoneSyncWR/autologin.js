// Runs on the login page, after the wr... variables that BookmarkletsCreator puts in front of it.
// With wrHash set, the security key is asked for and checked (hex SHA-1 of the hex SHA-1 of the key);
// the password and the post data are then RC4-decrypted with the key's hex SHA-1 (CryptoTools.Encrypt).
(function () {
    function utf8(s) { return unescape(encodeURIComponent(s)); }
    function sha1(msg) {
        msg = utf8(msg);
        var w = [], h = [0x67452301, 0xEFCDAB89, 0x98BADCFE, 0x10325476, 0xC3D2E1F0], i, j, t;
        var n = ((msg.length + 8) >> 6) + 1, b = new Array(n * 16);
        for (i = 0; i < b.length; i++) b[i] = 0;
        for (i = 0; i < msg.length; i++) b[i >> 2] |= msg.charCodeAt(i) << (24 - (i % 4) * 8);
        b[i >> 2] |= 0x80 << (24 - (i % 4) * 8);
        b[n * 16 - 1] = msg.length * 8;
        function rol(x, c) { return (x << c) | (x >>> (32 - c)); }
        for (i = 0; i < b.length; i += 16) {
            var a = h[0], bb = h[1], c = h[2], d = h[3], e = h[4];
            for (j = 0; j < 80; j++) {
                w[j] = j < 16 ? b[i + j] : rol(w[j - 3] ^ w[j - 8] ^ w[j - 14] ^ w[j - 16], 1);
                var f = j < 20 ? ((bb & c) | (~bb & d)) + 0x5A827999 : j < 40 ? (bb ^ c ^ d) + 0x6ED9EBA1 :
                    j < 60 ? ((bb & c) | (bb & d) | (c & d)) + 0x8F1BBCDC : (bb ^ c ^ d) + 0xCA62C1D6;
                t = (rol(a, 5) + f + e + w[j]) | 0;
                e = d; d = c; c = rol(bb, 30); bb = a; a = t;
            }
            h[0] = (h[0] + a) | 0; h[1] = (h[1] + bb) | 0; h[2] = (h[2] + c) | 0; h[3] = (h[3] + d) | 0; h[4] = (h[4] + e) | 0;
        }
        var hex = "";
        for (i = 0; i < 5; i++) hex += ("0000000" + (h[i] >>> 0).toString(16)).slice(-8);
        return hex;
    }
    function decrypt(value, key) {
        if (!key || !value) return value;
        var data = atob(value), s = [], i, j = 0, x, out = "";
        for (i = 0; i < 256; i++) s[i] = i;
        for (i = 0; i < 256; i++) {
            j = (j + s[i] + key.charCodeAt(i % key.length)) % 256;
            x = s[i]; s[i] = s[j]; s[j] = x;
        }
        i = j = 0;
        for (var k = 0; k < data.length; k++) {
            i = (i + 1) % 256; j = (j + s[i]) % 256;
            x = s[i]; s[i] = s[j]; s[j] = x;
            out += String.fromCharCode(data.charCodeAt(k) ^ s[(s[i] + s[j]) % 256]);
        }
        return decodeURIComponent(escape(out));
    }
    // The JSON of a stored field description: the attributes ("@name", "@id", ...) of its element.
    function findField(info, type) {
        var attrs = {};
        (function collect(o) {
            for (var p in o) {
                if (typeof o[p] == "object" && o[p] !== null) collect(o[p]);
                else if (p.charAt(0) == "@") attrs[p.substring(1).toLowerCase()] = o[p];
            }
        })(info ? JSON.parse(info) : {});
        var el = (attrs.id && document.getElementById(attrs.id)) ||
            (attrs.name && document.getElementsByName(attrs.name)[0]);
        if (el) return el;
        var inputs = document.getElementsByTagName("input");
        for (var i = 0; i < inputs.length; i++) {
            var t = (inputs[i].type || "text").toLowerCase();
            if (type == "password" ? t == "password" : (t == "text" || t == "email")) return inputs[i];
        }
        return null;
    }
    var key = "";
    if (wrHash) {
        key = prompt("Security key for " + wrLoginName);
        if (key === null) return;
        if (sha1(sha1(key)) != wrHash) { alert("Wrong security key."); return; }
        key = sha1(key);
    }
    var password = decrypt(wrPassword, key), postData = decrypt(wrPostData, key);
    var user = findField(wrUsernameInfo, "text"), pass = findField(wrPasswordInfo, "password");
    if (user) user.value = wrUsername;
    if (pass) {
        pass.value = password;
        if (pass.form) pass.form.submit();
    } else if (postData) {
        var form = document.createElement("form"), fields = JSON.parse(postData);
        form.method = "post"; form.action = wrLoginDomain;
        for (var name in fields) {
            var input = document.createElement("input");
            input.type = "hidden"; input.name = name; input.value = fields[name];
            form.appendChild(input);
        }
        document.body.appendChild(form);
        form.submit();
    }
})();
