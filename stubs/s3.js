// Stands in for Amazon S3: runs s3rver (npm) on 127.0.0.1 with the buckets of the schema file and,
// as S3 does, takes apart uploads sent with aws-chunked signing (the .NET SDK's default for
// PutObject), which s3rver alone would store with their chunk headers.
//   node s3.js <schema.json> <data directory> <port>
const fs = require('fs');
const { Transform } = require('stream');
const S3rver = require('s3rver');

const [schemaPath, directory, port] = process.argv.slice(2);
const buckets = JSON.parse(fs.readFileSync(schemaPath, 'utf8')).buckets;

// "<hex size>;chunk-signature=<sig>\r\n<data>\r\n" ... until a chunk of size 0.
function dechunk() {
  let pending = Buffer.alloc(0), left = 0, skip = 0, done = false;
  return new Transform({
    transform(data, encoding, callback) {
      pending = Buffer.concat([pending, data]);
      while (!done && pending.length) {
        if (skip) {
          const n = Math.min(skip, pending.length);
          skip -= n;
          pending = pending.subarray(n);
        } else if (left) {
          const part = pending.subarray(0, left);
          this.push(part);
          left -= part.length;
          pending = pending.subarray(part.length);
          if (!left) skip = 2;
        } else {
          const eol = pending.indexOf('\r\n');
          if (eol < 0) break;
          left = parseInt(pending.toString('latin1', 0, eol).split(';')[0], 16);
          pending = pending.subarray(eol + 2);
          done = !left;
        }
      }
      callback();
    },
  });
}

const server = new S3rver({
  address: '127.0.0.1',
  port: Number(port),
  directory,
  silent: true,
  configureBuckets: buckets.map(name => ({ name, configs: [] })),
});
// Koa runs middleware in order, so this goes ahead of s3rver's own; the headers stay as signed.
server.middleware.unshift((ctx, next) => {
  if ((ctx.get('x-amz-content-sha256') || '').startsWith('STREAMING-')) {
    ctx.req = ctx.req.pipe(dechunk());
  }
  return next();
});
server.run().then(({ address, port }) => console.log('S3 stand-in listening on %s:%d', address, port));
